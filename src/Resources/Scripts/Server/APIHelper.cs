using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using SkyMavis.AxieMixer;

public partial class APIHelper : MonoBehaviour
{
    /// <summary>
    /// Fetches the bids on one marketplace item with a GET whose query parameter marketplaceItemId
    /// is the given id, and leaves the outcome in instance.getMarketplaceItemBidsResponse. It runs
    /// the same retry loop as CallService written out by hand, with no "class" to "type" rewrite
    /// and no progress polling.
    /// </summary>
    IEnumerator CallGetBidsByItem(UnityAction callbackAction, string marketplaceItemId)
    {
        // tryCount goes up at the top of each pass, so the first request runs with tryCount 1.
        // success becomes true only when a successful download parses, and the code "4" check can
        // reset it to false.
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            // The pause comes only before a retry. Tries 1, 2 and 3 therefore wait 0, 3 and 3
            // seconds, so n tries spend 3 × (n − 1) seconds waiting on top of the request time.
            if (tryCount > 1)
            {
                // Realtime waiting keeps the retry pause at three wall-clock seconds even when
                // Time.timeScale is changed or set to zero.
                yield return new WaitForSecondsRealtime(3);
            }
            // A fresh request is built on every pass because a UnityWebRequest can be sent only
            // once. The using block disposes it at the end of the pass, before any retry.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(APIHelper.GetBaseGameServicesUrl() + GET_BIDS_BY_ITEM_SERVICE_NAME + "?marketplaceItemId=" + marketplaceItemId))
            {
                // Headers must be set before SendWebRequest, because a request cannot be changed
                // once it has been sent.
                APIHelper.SetRequestHeaders(webRequest);
                // Yielding the send operation suspends the coroutine until the request completes,
                // so webRequest.result below is final.
                yield return webRequest.SendWebRequest();
                // result
                GetMarketplaceItemBidsResponse response = null;
                // The switch has no default case. Any other result leaves response null and
                // success false, so the loop simply tries again without writing the field.
                switch (webRequest.result)
                {
                    // A connection error carries no error text in the stored message. The two
                    // cases below append webRequest.error in brackets.
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetMarketplaceItemBidsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        // The field is overwritten on every failed try, so after the loop it holds
                        // the outcome of the last try, not the first.
                        instance.getMarketplaceItemBidsResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetMarketplaceItemBidsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getMarketplaceItemBidsResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetMarketplaceItemBidsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getMarketplaceItemBidsResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            // Reading downloadHandler.text comes first; if that or anything later
                            // in this block throws, the catch turns it into a stored code "1"
                            // response and leaves success false.
                            string resultText = webRequest.downloadHandler.text;
                            // ReadResponseHeaders runs before parsing, so it still runs for a
                            // response whose body then fails to parse.
                            ReadResponseHeaders(webRequest);
                            // A body that is not valid JSON for this type makes FromJson throw.
                            // Control then goes to the catch, and the item is requested again on
                            // the next pass.
                            response = JsonUtility.FromJson<GetMarketplaceItemBidsResponse>(resultText);
                            instance.getMarketplaceItemBidsResponse = response;
                            // success is set before the code "4" check so that the check can take
                            // it back. For example, a parsed answer with resultCode "0" ends the
                            // loop here.
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GetMarketplaceItemBidsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.getMarketplaceItemBidsResponse = response;
                        }
                        // Code "4" from the server resets success and waits for
                        // RefreshSessionIfExpired to finish; the loop then pauses three seconds
                        // and repeats the same request. On the last try the loop ends instead, and
                        // the callback sees the stored code "4" response.
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            // The callback runs exactly once, after the loop, whether or not any try succeeded. It
            // receives nothing, so it must read instance.getMarketplaceItemBidsResponse.
            callbackAction();
        }
    }

    //GET GYM_LIST
    public static void GetGymListService(UnityAction callbackAction)
    {
        // Goes through instance, so the shared instance must exist and be active for its coroutine
        // to start; the static form lets callers skip holding a reference.
        instance.StartCoroutineCallGetGymListService(callbackAction);
    }

    /// <summary>
    /// StartCoroutine runs the coroutine on this MonoBehaviour. It is passed
    /// instance.CallGetGymListService, so the coroutine is built by the shared instance, and it
    /// stops if this object is disabled or destroyed.
    /// </summary>
    public void StartCoroutineCallGetGymListService(UnityAction callbackAction)
    {
        StartCoroutine(instance.CallGetGymListService(callbackAction));
    }

    /// <summary>
    /// Fetches the gym list with a plain GET that takes no parameters, and leaves the result in
    /// instance.getGymListResponse. Unlike the bids call, the body has "class" keys rewritten
    /// before parsing.
    /// </summary>
    IEnumerator CallGetGymListService(UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            // The URL is the base URL joined with the service name and has no query string, so
            // every try sends the same request.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(APIHelper.GetBaseGameServicesUrl() + GET_GYM_LIST_SERVICE_NAME))
            {
                APIHelper.SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();
                // result
                GetGymListResponse response = null;
                // The same four-way result handling as the other inline loops: each failure kind
                // stores code "1" with its own message, and only Success can end the loop early.
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetGymListResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        // Storing on failure means a caller never finds a null field after its
                        // first call, though it may find the previous call's result if no case
                        // matched.
                        instance.getGymListResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetGymListResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getGymListResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetGymListResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getGymListResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // Each "class": key in the JSON is renamed to "type": before parsing,
                            // so those values land in fields named type. The rewrite is plain text
                            // and needs the exact quote-colon form, so a key written with a space
                            // before the colon is left unchanged.
                            response = JsonUtility.FromJson<GetGymListResponse>(resultText.Replace("\"class\":", "\"type\":"));
                            instance.getGymListResponse = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GetGymListResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.getGymListResponse = response;
                        }
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            // The caller learns the outcome only by reading instance.getGymListResponse, where
            // resultCode "1" marks a failure on this side rather than a server answer.
            callbackAction();
        }
    }

    //GET EXPLORE_SESSIONS
    public static void GetExploreSessions(UnityAction callbackAction, string accountWalletId)
    {
        // The wallet id is passed straight through to the query string built inside the coroutine.
        instance.StartCoroutineCallGetExploreSessions(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetExploreSessions(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetExploreSessions(callbackAction, accountWalletId));
    }

    /// <summary>
    /// Fetches the explore sessions for one wallet with a GET whose query parameter is
    /// accountWalletId. The result goes to instance.getExploreSessionsResponse, with no "class"
    /// rewrite.
    /// </summary>
    IEnumerator CallGetExploreSessions(UnityAction callbackAction, string accountWalletId)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            // The query parameter is appended as is. If the id is null, string concatenation
            // treats it as empty, and the request ends in "?accountWalletId=".
            using (UnityWebRequest webRequest = UnityWebRequest.Get(APIHelper.GetBaseGameServicesUrl() + GET_EXPLORE_SESSIONS_SERVICE_NAME + "?accountWalletId=" + accountWalletId))
            {
                APIHelper.SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();
                // result
                GetExploreSessionsResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetExploreSessionsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getExploreSessionsResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetExploreSessionsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getExploreSessionsResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetExploreSessionsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getExploreSessionsResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // The parsed object replaces whatever an earlier call stored, so
                            // overlapping calls for different wallets leave the field holding
                            // whichever answer arrived last.
                            response = JsonUtility.FromJson<GetExploreSessionsResponse>(resultText);
                            instance.getExploreSessionsResponse = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GetExploreSessionsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.getExploreSessionsResponse = response;
                        }
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            // Yielding the refresh coroutine waits for it to finish before the
                            // loop's pause and the next try, so the retry goes out after the
                            // session refresh.
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    //SETTING
    public static void ListSettings(UnityAction callbackAction)
    {
        // Loads the client and formula settings; callers usually need them before the values that
        // AxieSessionHelper and AxieFormulaHelper hold are current.
        instance.StartCoroutineListSettings(callbackAction);
    }

    public void StartCoroutineListSettings(UnityAction callbackAction)
    {
        StartCoroutine(instance.CallListSettings(callbackAction));
    }

    /// <summary>
    /// Uses CallService with a null payload, so the request is a GET to the settings service. The
    /// store delegate both records the answer and applies it.
    /// </summary>
    IEnumerator CallListSettings(UnityAction callbackAction)
    {
        return CallService<ListSettingsResponse>(LIST_SETTINGS_SERVICE_NAME, null, response =>
        {
            // The raw answer is recorded first, so it is visible even if applying the settings
            // below throws and the record is then replaced.
            instance.listSettingsResponse = response;
            //store settings (an answer that cannot be stored is not asked again)
            try
            {
                // Only resultCode "0" applies the settings; any other parsed code is kept as the
                // answer and changes nothing in the helpers.
                if (response.resultCode.Equals("0"))
                {
                    // Client settings are stored before formula settings. An exception while
                    // storing the client settings therefore skips the formula settings too, as
                    // both sit in one try.
                    StoreClientSettings(response.data.listClientSettings);
                    StoreFormulaSettings(response.data.listFormulaSettings);
                }
            }
            catch (Exception exc)
            {
                // The exception is caught inside the delegate, so CallService sees the store
                // succeed and ends its loop. The code "1" record replaces the server answer in
                // listSettingsResponse, while CallService still checks the server's own code for
                // "4".
                instance.listSettingsResponse = new ListSettingsResponse { resultCode = "1", resultMessage = "Exception [" + exc.Message + "]" };
            }
        }, callbackAction);
    }

    /// <summary>
    /// Copies the tracker and SSO client values from the settings list into AxieSessionHelper. A
    /// value that comes back null is skipped, so the session helper keeps whatever it already held
    /// for that key.
    /// </summary>
    public void StoreClientSettings(SettingList clientSettings)
    {
        // GetStringValue is called with the constant keys from ClientSettingConstants; any other
        // settings in the list are ignored here.
        string tracker = clientSettings.GetStringValue(ClientSettingConstants.TRACKER);
        if (tracker != null)
        {
            AxieSessionHelper.SetTracker(tracker);
        }
        string ssoClient = clientSettings.GetStringValue(ClientSettingConstants.SSO_CLIENT);
        if (ssoClient != null)
        {
            AxieSessionHelper.SetSSOClient(ssoClient);
        }
    }

    /// <summary>
    /// Hands the whole formula list to AxieFormulaHelper.SetFormula with no filtering, so the
    /// helper decides which entries it uses.
    /// </summary>
    public void StoreFormulaSettings(SettingList formulaSettings)
    {
        AxieFormulaHelper.SetFormula(formulaSettings);
    }

    //ACCOUNT_WALLET
    public static void GetAll(UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        // The progress callback receives a float from the request's downloadProgress while the
        // download runs, and the plain callback fires once at the end.
        instance.StartCoroutineGetAll(callbackAction, callbackProgress);
    }

    public void StartCoroutineGetAll(UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        StartCoroutine(instance.CallGetAll(callbackAction, callbackProgress));
    }

    /// <summary>
    /// A GET of the full game data through CallService. classAsType rewrites "class" keys, and
    /// polling reports download progress to callbackProgress every frame instead of just awaiting
    /// the send.
    /// </summary>
    IEnumerator CallGetAll(UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        return CallService<GetAllResponse>(GET_ALL_SERVICE_NAME, null, response => instance.getAllResponse = response, callbackAction, classAsType: true, polling: true, callbackProgress: callbackProgress);
    }

    //get_account_wallet
    public static void GetAccountWallet(string accountWalletId, bool full, UnityAction callbackAction, UnityAction<float> callbackProgress = null)
    {
        // callbackProgress defaults to null. Without it the coroutine still polls the request, but
        // every 0.2 seconds and without reporting anything.
        instance.StartCoroutineGetAccountWallet(accountWalletId, full, callbackAction, callbackProgress);
    }

    public void StartCoroutineGetAccountWallet(string accountWalletId, bool full, UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        StartCoroutine(instance.CallGetAccountWallet(accountWalletId, full, callbackAction, callbackProgress));
    }

    /// <summary>
    /// Fetches one account wallet, either the full or the short form, and stores it inside a
    /// wrapper. The wrapper's own resultCode describes the transport, and the server's code sits in
    /// the inner response.
    /// </summary>
    IEnumerator CallGetAccountWallet(string accountWalletId, bool full, UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            // The base URL is rebuilt on each try, so a change to the base URL between retries is
            // picked up.
            string baseUrl = APIHelper.GetBaseGameServicesUrl();
            // full picks GET_ACCOUNT_FULL_SERVICE_NAME and otherwise GET_ACCOUNT_SERVICE_NAME;
            // both take the wallet id as the query parameter id.
            if (full)
            {
                baseUrl += GET_ACCOUNT_FULL_SERVICE_NAME;
            }
            else {
                baseUrl += GET_ACCOUNT_SERVICE_NAME;
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(baseUrl + "?id=" + accountWalletId))
            {
                APIHelper.SetRequestHeaders(webRequest);
                // The send is started but not awaited, so the loop below can watch progress. The
                // returned operation is dropped, and isDone on the request tells when it has
                // finished.
                webRequest.SendWebRequest();
                // If the request is already done at the first check, the loop body never runs and
                // callbackProgress is never called.
                while (!webRequest.isDone){
                    if (callbackProgress != null) {
                        // Progress is reported once per frame before the yield. The loop exits as
                        // soon as isDone is true, so the last value reported is the one from the
                        // frame before completion, which may be below 1.
                        callbackProgress(webRequest.downloadProgress);
                        yield return null;
                    } else {
                        // WaitForSeconds uses scaled time, so this 0.2-second poll stretches with
                        // Time.timeScale, unlike the realtime retry pause.
                        yield return new WaitForSeconds(.2f);
                    }
                }
                // result
                GetAccountWalletResponseWrapper response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetAccountWalletResponseWrapper();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getAccountWalletResponseWrapper = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetAccountWalletResponseWrapper();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getAccountWalletResponseWrapper = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetAccountWalletResponseWrapper();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getAccountWalletResponseWrapper = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // The server JSON is parsed as GetAccountWalletResponse and then
                            // wrapped, not parsed into the wrapper type itself.
                            GetAccountWalletResponse result = JsonUtility.FromJson<GetAccountWalletResponse>(resultText);
                            // The wrapper is marked "0" and "Success" whenever the body parses,
                            // even if the inner server code reports an error. Callers must look at
                            // response.response.resultCode for the server's verdict.
                            response = new GetAccountWalletResponseWrapper();
                            response.resultCode = "0";
                            response.resultMessage = "Success";
                            response.response = result;
                            instance.getAccountWalletResponseWrapper = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GetAccountWalletResponseWrapper();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.getAccountWalletResponseWrapper = response;
                        }
                        // The session check reads the inner server code, since the wrapper code is
                        // "0" after any parse. Failure wrappers have a null inner response and
                        // never trigger a refresh.
                        if (response != null && response.response != null && response.response.resultCode != null && response.response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    //get_account_items
    public static void GetAccountItems(string accountWalletId, UnityAction callbackAction)
    {
        // The wallet id comes first here, unlike the leaderboard entry points that take the
        // callback first.
        instance.StartCoroutineGetAccountItems(accountWalletId, callbackAction);
    }

    public void StartCoroutineGetAccountItems(string accountWalletId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallGetAccountItems(accountWalletId, callbackAction));
    }

    /// <summary>
    /// Fetches the items of one account wallet with a GET whose query parameter id is the wallet
    /// id, and wraps the parsed answer the same way as the wallet call. Unlike the wallet call, it
    /// awaits the send without progress reporting.
    /// </summary>
    IEnumerator CallGetAccountItems(string accountWalletId, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(APIHelper.GetBaseGameServicesUrl() + GET_ACCOUNT_ITEMS_SERVICE_NAME + "?id=" + accountWalletId))
            {
                APIHelper.SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();
                // result
                GetAccountItemsResponseWrapper response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetAccountItemsResponseWrapper();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getAccountItemsResponseWrapper = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetAccountItemsResponseWrapper();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getAccountItemsResponseWrapper = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetAccountItemsResponseWrapper();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getAccountItemsResponseWrapper = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // Parsing into the inner type means a body whose shape does not match
                            // still parses, leaving fields that have no JSON counterpart at their
                            // defaults, and it counts as success.
                            GetAccountItemsResponse result = JsonUtility.FromJson<GetAccountItemsResponse>(resultText);
                            response = new GetAccountItemsResponseWrapper();
                            // As with the wallet call, "0" here only means the body parsed; the
                            // server's own code is in result.resultCode.
                            response.resultCode = "0";
                            response.resultMessage = "Success";
                            response.response = result;
                            instance.getAccountItemsResponseWrapper = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GetAccountItemsResponseWrapper();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.getAccountItemsResponseWrapper = response;
                        }
                        // The null checks on response.response skip the refresh for failure
                        // wrappers, because those have no inner response.
                        if (response != null && response.response != null && response.response.resultCode != null && response.response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    //challenge_dojo
    public static void ChallengeDojo(ChallengeDojoRequest request, UnityAction callbackAction)
    {
        // A non-blank transaction id saved by an earlier challenge is copied into the request
        // before it is serialized. A blank or missing one leaves whatever id the caller put in
        // request.data.
        if (StringUtil.IsNotBlank(AxieSessionHelper.GetTransactionId()))
        {
            request.data.transactionId = AxieSessionHelper.GetTransactionId();
        }
        instance.StartCoroutineChallengeDojo(request, callbackAction);
    }

    public void StartCoroutineChallengeDojo(ChallengeDojoRequest request, UnityAction callbackAction)
    {
        // JsonUtility.ToJson runs once here, so every retry sends the same body, and later changes
        // to the request object have no effect on this call.
        StartCoroutine(instance.CallChallengeDojo(JsonUtility.ToJson(request), callbackAction));
    }

    /// <summary>
    /// POSTs a dojo challenge and stores the answer in instance.challengeDojoResponse. On success
    /// it also saves the returned transaction id so that the next challenge sends it.
    /// </summary>
    IEnumerator CallChallengeDojo(string payload, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            // Constructing the request with the "POST" verb sets no handlers, so both are attached
            // below before sending.
            using (UnityWebRequest webRequest = new UnityWebRequest(APIHelper.GetBaseGameServicesUrl() + CHALLENGE_DOJO_SERVICE_NAME, "POST"))
            {
                APIHelper.SetRequestHeaders(webRequest);
                // The payload string is encoded as UTF-8 bytes for the raw upload handler; this is
                // done afresh on every try.
                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(payload);
                webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
                // Without a DownloadHandlerBuffer the response body would not be kept, and reading
                // downloadHandler.text below would fail.
                webRequest.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();

                yield return webRequest.SendWebRequest();
                // result
                ChallengeDojoResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new ChallengeDojoResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.challengeDojoResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new ChallengeDojoResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.challengeDojoResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new ChallengeDojoResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.challengeDojoResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // The response has the same "class" to "type" rewrite as the gym list,
                            // so fields under that key parse into type.
                            response = JsonUtility.FromJson<ChallengeDojoResponse>(resultText.Replace("\"class\":", "\"type\":"));
                            instance.challengeDojoResponse = response;
                            success = true;
                            //store data
                            if (StringUtil.IsNotBlank(response.data.transactionId))
                            {
                                AxieSessionHelper.SetTransactionId(response.data.transactionId);
                            }
                        }
                        catch (Exception exc)
                        {
                            response = new ChallengeDojoResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.challengeDojoResponse = response;
                        }
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    //set_dojo_master
    public static void SetDojoMaster(SetDojoMasterRequest request, UnityAction callbackAction)
    {
        // Unlike ChallengeDojo, nothing is added to the request before it is serialized.
        instance.StartCoroutineSetDojoMaster(request, callbackAction);
    }

    public void StartCoroutineSetDojoMaster(SetDojoMasterRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSetDojoMaster(JsonUtility.ToJson(request), callbackAction));
    }

    /// <summary>
    /// POSTs the dojo master choice and stores the parsed answer in instance.setDojoMasterResponse.
    /// It follows the same inline loop as the challenge call, but with no transaction id and no
    /// "class" rewrite.
    /// </summary>
    IEnumerator CallSetDojoMaster(string payload, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            using (UnityWebRequest webRequest = new UnityWebRequest(APIHelper.GetBaseGameServicesUrl() + SET_DOJO_MASTER_SERVICE_NAME, "POST"))
            {
                APIHelper.SetRequestHeaders(webRequest);
                // The body bytes come from the payload string serialized once at start, so retries
                // resend identical bytes.
                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(payload);
                webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
                webRequest.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();

                yield return webRequest.SendWebRequest();
                // result
                SetDojoMasterResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new SetDojoMasterResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.setDojoMasterResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new SetDojoMasterResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.setDojoMasterResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new SetDojoMasterResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.setDojoMasterResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // The JSON is parsed without the "class" rewrite, so any "class" key
                            // in this answer is ignored by the parse.
                            response = JsonUtility.FromJson<SetDojoMasterResponse>(resultText);
                            instance.setDojoMasterResponse = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new SetDojoMasterResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.setDojoMasterResponse = response;
                        }
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            // After the refresh, the same serialized body goes out again, so any
                            // session data the body itself carries is not updated by the refresh.
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    //merge_scroll
    public static void MergeScroll(GenericItemBaseRequest request, UnityAction callbackAction)
    {
        // The request is serialized with JsonUtility, so only fields that JsonUtility serializes
        // reach the server.
        instance.StartCoroutineMergeScroll(request, callbackAction);
    }

    public void StartCoroutineMergeScroll(GenericItemBaseRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallMergeScroll(JsonUtility.ToJson(request), callbackAction));
    }

    /// <summary>
    /// POSTs a scroll merge and stores the outcome in instance.mergeScrollResponse as a
    /// GenericItemResponse. The craft call below uses the same response type but its own field.
    /// </summary>
    IEnumerator CallMergeScroll(string payload, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            using (UnityWebRequest webRequest = new UnityWebRequest(APIHelper.GetBaseGameServicesUrl() + MERGE_SCROLL_SERVICE_NAME, "POST"))
            {
                APIHelper.SetRequestHeaders(webRequest);
                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(payload);
                webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
                webRequest.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();

                // Awaiting the send means no progress is reported, and the coroutine stays
                // suspended until the server answers or the request fails.
                yield return webRequest.SendWebRequest();
                // result
                GenericItemResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.mergeScrollResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.mergeScrollResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.mergeScrollResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            // The server answer is stored as parsed, and whether its resultCode
                            // reports an error is left for the callback to check, apart from code
                            // "4".
                            response = JsonUtility.FromJson<GenericItemResponse>(resultText);
                            instance.mergeScrollResponse = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.mergeScrollResponse = response;
                        }
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    //craft_meta
    public static void CraftMeta(GenericItemBaseRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCraftMeta(request, callbackAction);
    }

    public void StartCoroutineCraftMeta(GenericItemBaseRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCraftMeta(JsonUtility.ToJson(request), callbackAction));
    }

    /// <summary>
    /// POSTs a meta craft with a GenericItemBaseRequest body and stores the answer in
    /// instance.craftMetaResponse. It matches the scroll merge loop apart from the service name and
    /// the field.
    /// </summary>
    IEnumerator CallCraftMeta(string payload, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }
            using (UnityWebRequest webRequest = new UnityWebRequest(APIHelper.GetBaseGameServicesUrl() + CRAFT_META_SERVICE_NAME, "POST"))
            {
                APIHelper.SetRequestHeaders(webRequest);
                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(payload);
                webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
                webRequest.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();

                yield return webRequest.SendWebRequest();
                // result
                GenericItemResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.craftMetaResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.craftMetaResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.craftMetaResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GenericItemResponse>(resultText);
                            // This field is separate from mergeScrollResponse, so a merge and a
                            // craft running at the same time do not overwrite each other.
                            instance.craftMetaResponse = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.craftMetaResponse = response;
                        }
                        if (response != null && response.resultCode != null && response.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            // As in every coroutine here, the callback runs once after the last try, with
            // craftMetaResponse already holding that try's outcome.
            callbackAction();
        }
    }

    //relist_item
    public static void RelistItem(GenericMarketplaceItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineRelistItem(request, callbackAction);
    }

    public void StartCoroutineRelistItem(GenericMarketplaceItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallRelistItem(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallRelistItem(string payload, UnityAction callbackAction)
    {
        // A POST through CallService with default options: no "class" rewrite, session refresh on
        // code "4", and the send simply awaited.
        return CallService<GenericMarketplaceItemResponse>(RELIST_ITEM_SERVICE_NAME, payload, response => instance.relistItemResponse = response, callbackAction);
    }

    //initiate_battle
    public static void InitiateBattle(InitiateBattleRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateBattle(request, callbackAction);
    }

    public void StartCoroutineInitiateBattle(InitiateBattleRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateBattle(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateBattle(string payload, UnityAction callbackAction)
    {
        // The parsed InitiateBattleResponse is stored through the lambda; CallService reads its
        // resultCode separately from the same JSON.
        return CallService<InitiateBattleResponse>(INITIATE_BATTLE_SERVICE_NAME, payload, response => instance.initiateBattleResponse = response, callbackAction);
    }

    //end_battle
    public static void EndBattle(EndBattleRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineEndBattle(request, callbackAction);
    }

    public void StartCoroutineEndBattle(EndBattleRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallEndBattle(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallEndBattle(string payload, UnityAction callbackAction)
    {
        // The body is the EndBattleRequest serialized at start, so a retry after a session refresh
        // resends the same battle result.
        return CallService<EndBattleResponse>(END_BATTLE_SERVICE_NAME, payload, response => instance.endBattleResponse = response, callbackAction);
    }

    //initiate_arena
    public static void InitiateArena(InitiateArenaRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateArena(request, callbackAction);
    }

    public void StartCoroutineInitiateArena(InitiateArenaRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateArena(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateArena(string payload, UnityAction callbackAction)
    {
        // classAsType is on, so "class" keys in the arena answer are read into fields named type,
        // as in the gym list and dojo challenge.
        return CallService<InitiateArenaResponse>(INITIATE_ARENA_SERVICE_NAME, payload, response => instance.initiateArenaResponse = response, callbackAction, classAsType: true);
    }

    //end_arena
    public static void EndArena(EndArenaRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineEndArena(request, callbackAction);
    }

    public void StartCoroutineEndArena(EndArenaRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallEndArena(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallEndArena(string payload, UnityAction callbackAction)
    {
        // Unlike the arena start call, the end call parses without the "class" rewrite.
        return CallService<EndArenaResponse>(END_ARENA_SERVICE_NAME, payload, response => instance.endArenaResponse = response, callbackAction);
    }

    //end_challenge
    public static void EndChallenge(EndChallengeRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineEndChallenge(request, callbackAction);
    }

    public void StartCoroutineEndChallenge(EndChallengeRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallEndChallenge(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallEndChallenge(string payload, UnityAction callbackAction)
    {
        // Stored in instance.endChallengeResponse once the answer parses, with only code "4"
        // leading to another try.
        return CallService<EndChallengeResponse>(END_CHALLENGE_SERVICE_NAME, payload, response => instance.endChallengeResponse = response, callbackAction);
    }

    //initiate_training
    public static void InitiateTraining(InitiateTrainingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateTraining(request, callbackAction);
    }

    public void StartCoroutineInitiateTraining(InitiateTrainingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateTraining(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateTraining(string payload, UnityAction callbackAction)
    {
        // With default options, a failure leaves instance.initiateTrainingResponse holding an
        // InitiateTrainingResponse made by StoreError, with only its resultCode and resultMessage
        // set.
        return CallService<InitiateTrainingResponse>(INITIATE_TRAINING_SERVICE_NAME, payload, response => instance.initiateTrainingResponse = response, callbackAction);
    }

    //create_team
    public static void CreateTeam(CreateTeamRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCreateTeam(request, callbackAction);
    }

    public void StartCoroutineCreateTeam(CreateTeamRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCreateTeam(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCreateTeam(string payload, UnityAction callbackAction)
    {
        // Create and update share GenericTeamResponse and classAsType but write to separate
        // fields, createTeamResponse and updateTeamResponse.
        return CallService<GenericTeamResponse>(CREATE_TEAM_SERVICE_NAME, payload, response => instance.createTeamResponse = response, callbackAction, classAsType: true);
    }

    //update_team
    public static void UpdateTeam(UpdateTeamRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineUpdateTeam(request, callbackAction);
    }

    public void StartCoroutineUpdateTeam(UpdateTeamRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallUpdateTeam(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallUpdateTeam(string payload, UnityAction callbackAction)
    {
        // Same response type and rewrite as creating a team; only the service name, the request
        // type and the target field differ.
        return CallService<GenericTeamResponse>(UPDATE_TEAM_SERVICE_NAME, payload, response => instance.updateTeamResponse = response, callbackAction, classAsType: true);
    }

    //set_default_team
    public static void SetDefaultTeam(SetTeamRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineSetDefaultTeam(request, callbackAction);
    }

    public void StartCoroutineSetDefaultTeam(SetTeamRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSetDefaultTeam(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallSetDefaultTeam(string payload, UnityAction callbackAction)
    {
        // The default team and arena defence team calls both take a SetTeamRequest and return a
        // GenericResponse, each stored in its own field.
        return CallService<GenericResponse>(SET_DEFAULT_TEAM_SERVICE_NAME, payload, response => instance.setDefaultTeamResponse = response, callbackAction);
    }

    //set_team_name
    public static void SetTeamName(SetTeamNameRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineSetTeamName(request, callbackAction);
    }

    public void StartCoroutineSetTeamName(SetTeamNameRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSetTeamName(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallSetTeamName(string payload, UnityAction callbackAction)
    {
        // GenericResponse carries only the code and message fields that CallService reads, so
        // StoreError fills it completely.
        return CallService<GenericResponse>(SET_TEAM_NAME_SERVICE_NAME, payload, response => instance.setTeamNameResponse = response, callbackAction);
    }

    //set_arena_def_team
    public static void SetArenaDefTeam(SetTeamRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineSetArenaDefTeam(request, callbackAction);
    }

    public void StartCoroutineSetArenaDefTeam(SetTeamRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSetArenaDefTeam(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallSetArenaDefTeam(string payload, UnityAction callbackAction)
    {
        // Same shape as SetDefaultTeam, sent to the arena defence team service and stored in
        // setArenaDefTeamResponse.
        return CallService<GenericResponse>(SET_ARENA_DEF_TEAM_SERVICE_NAME, payload, response => instance.setArenaDefTeamResponse = response, callbackAction);
    }

    //update_enlist_axie
    public static void UpdateEnlistAxie(UpdateEnlistAxieRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineUpdateEnlistAxie(request, callbackAction);
    }

    public void StartCoroutineUpdateEnlistAxie(UpdateEnlistAxieRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallUpdateEnlistAxie(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallUpdateEnlistAxie(string payload, UnityAction callbackAction)
    {
        // The answer is a GenericResponse, so the callback learns only resultCode and
        // resultMessage from this call.
        return CallService<GenericResponse>(UPDATE_ENLIST_AXIE_SERVICE_NAME, payload, response => instance.updateEnlistAxieResponse = response, callbackAction);
    }

    //transfer_exp
    public static void TransferExp(TransferExpRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineTransferExp(request, callbackAction);
    }

    public void StartCoroutineTransferExp(TransferExpRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallTransferExp(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallTransferExp(string payload, UnityAction callbackAction)
    {
        // Parsed as TransferExpResponse, whose extra fields stay at their defaults in a failure
        // response from StoreError.
        return CallService<TransferExpResponse>(TRANSFER_EXP_SERVICE_NAME, payload, response => instance.transferExpResponse = response, callbackAction);
    }

    //refine_spirit
    public static void RefineSpirit(GenericAxieRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineRefineSpirit(request, callbackAction);
    }

    public void StartCoroutineRefineSpirit(GenericAxieRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallRefineSpirit(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallRefineSpirit(string payload, UnityAction callbackAction)
    {
        // Takes a GenericAxieRequest body and keeps only the code and message of the answer.
        return CallService<GenericResponse>(REFINE_SPIRIT_SERVICE_NAME, payload, response => instance.refineSpiritResponse = response, callbackAction);
    }

    //morph_part
    public static void MorphPart(MorphPartRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineMorphPart(request, callbackAction);
    }

    public void StartCoroutineMorphPart(MorphPartRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallMorphPart(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallMorphPart(string payload, UnityAction callbackAction)
    {
        // Stored in instance.morphPartResponse; the callback must tell a code "1" failure on this
        // side from a server code in the same field.
        return CallService<GenericResponse>(MORPH_PART_SERVICE_NAME, payload, response => instance.morphPartResponse = response, callbackAction);
    }

    //remove_equip
    public static void RemoveEquip(GenericItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineRemoveEquip(request, callbackAction);
    }

    public void StartCoroutineRemoveEquip(GenericItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallRemoveEquip(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallRemoveEquip(string payload, UnityAction callbackAction)
    {
        // Remove equip, upgrade meta and salvage meta all send a GenericItemRequest and parse a
        // GenericItemResponse, each into its own field.
        return CallService<GenericItemResponse>(REMOVE_EQUIP_SERVICE_NAME, payload, response => instance.removeEquipResponse = response, callbackAction);
    }

    //upgrade_meta
    public static void UpgradeMeta(GenericItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineUpgradeMeta(request, callbackAction);
    }

    public void StartCoroutineUpgradeMeta(GenericItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallUpgradeMeta(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallUpgradeMeta(string payload, UnityAction callbackAction)
    {
        // Same request and response types as RemoveEquip; only the service name and the target
        // field differ.
        return CallService<GenericItemResponse>(UPGRADE_META_SERVICE_NAME, payload, response => instance.upgradeMetaResponse = response, callbackAction);
    }

    //salvage_meta
    public static void SalvageMeta(GenericItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineSalvageMeta(request, callbackAction);
    }

    public void StartCoroutineSalvageMeta(GenericItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSalvageMeta(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallSalvageMeta(string payload, UnityAction callbackAction)
    {
        // The third of the GenericItemRequest calls, stored in instance.salvageMetaResponse.
        return CallService<GenericItemResponse>(SALVAGE_META_SERVICE_NAME, payload, response => instance.salvageMetaResponse = response, callbackAction);
    }

    //purchase_offer
    public static void PurchaseOffer(PurchaseOfferRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutinePurchaseOffer(request, callbackAction);
    }

    public void StartCoroutinePurchaseOffer(PurchaseOfferRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallPurchaseOffer(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallPurchaseOffer(string payload, UnityAction callbackAction)
    {
        // A purchase is a POST like the others, so a failed try is sent again after the
        // three-second pause, up to MAX_RETRY tries.
        return CallService<GenericItemResponse>(PURCHASE_OFFER_SERVICE_NAME, payload, response => instance.purchaseOfferResponse = response, callbackAction);
    }

    //list_item
    public static void ListItem(ListItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineListItem(request, callbackAction);
    }

    public void StartCoroutineListItem(ListItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallListItem(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallListItem(string payload, UnityAction callbackAction)
    {
        // Listing and relisting both parse GenericMarketplaceItemResponse into separate fields,
        // listItemResponse and relistItemResponse.
        return CallService<GenericMarketplaceItemResponse>(LIST_ITEM_SERVICE_NAME, payload, response => instance.listItemResponse = response, callbackAction);
    }

    //bid_item
    public static void BidItem(BidItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineBidItem(request, callbackAction);
    }

    public void StartCoroutineBidItem(BidItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallBidItem(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallBidItem(string payload, UnityAction callbackAction)
    {
        // A bid parses into GenericMarketplaceItemBidResponse and is stored in
        // instance.bidItemResponse.
        return CallService<GenericMarketplaceItemBidResponse>(BID_ITEM_SERVICE_NAME, payload, response => instance.bidItemResponse = response, callbackAction);
    }

    //collect_marketplace_item_sales
    public static void CollectMarketplaceItemSales(GenericMarketplaceItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCollectMarketplaceItemSales(request, callbackAction);
    }

    public void StartCoroutineCollectMarketplaceItemSales(GenericMarketplaceItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectMarketplaceItemSales(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCollectMarketplaceItemSales(string payload, UnityAction callbackAction)
    {
        // The four collect calls all parse GenericItemResponse. The two sales and return calls
        // take a GenericMarketplaceItemRequest, and the two bid calls take a
        // GenericMarketplaceItemBidRequest.
        return CallService<GenericItemResponse>(COLLECT_MARKETPLACE_ITEM_SALES_SERVICE_NAME, payload, response => instance.collectMarketplaceItemSalesResponse = response, callbackAction);
    }

    //collect_marketplace_item_return
    public static void CollectMarketplaceItemReturn(GenericMarketplaceItemRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCollectMarketplaceItemReturn(request, callbackAction);
    }

    public void StartCoroutineCollectMarketplaceItemReturn(GenericMarketplaceItemRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectMarketplaceItemReturn(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCollectMarketplaceItemReturn(string payload, UnityAction callbackAction)
    {
        // Differs from collecting sales only in the service name and the field
        // collectMarketplaceItemReturnResponse.
        return CallService<GenericItemResponse>(COLLECT_MARKETPLACE_ITEM_RETURN_SERVICE_NAME, payload, response => instance.collectMarketplaceItemReturnResponse = response, callbackAction);
    }

    //collect_marketplace_item_bid_sales
    public static void CollectMarketplaceItemBidSales(GenericMarketplaceItemBidRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCollectMarketplaceItemBidSales(request, callbackAction);
    }

    public void StartCoroutineCollectMarketplaceItemBidSales(GenericMarketplaceItemBidRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectMarketplaceItemBidSales(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCollectMarketplaceItemBidSales(string payload, UnityAction callbackAction)
    {
        // Takes the bid request type and stores into collectMarketplaceItemBidSalesResponse.
        return CallService<GenericItemResponse>(COLLECT_MARKETPLACE_ITEM_BID_SALES_SERVICE_NAME, payload, response => instance.collectMarketplaceItemBidSalesResponse = response, callbackAction);
    }

    //collect_marketplace_item_bid_return
    public static void CollectMarketplaceItemBidReturn(GenericMarketplaceItemBidRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCollectMarketplaceItemBidReturn(request, callbackAction);
    }

    public void StartCoroutineCollectMarketplaceItemBidReturn(GenericMarketplaceItemBidRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectMarketplaceItemBidReturn(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCollectMarketplaceItemBidReturn(string payload, UnityAction callbackAction)
    {
        // The last of the collect calls, stored into collectMarketplaceItemBidReturnResponse.
        return CallService<GenericItemResponse>(COLLECT_MARKETPLACE_ITEM_BID_RETURN_SERVICE_NAME, payload, response => instance.collectMarketplaceItemBidReturnResponse = response, callbackAction);
    }

    //initiate_scouting
    public static void InitiateScouting(InitiateScoutingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateScouting(request, callbackAction);
    }

    public void StartCoroutineInitiateScouting(InitiateScoutingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateScouting(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateScouting(string payload, UnityAction callbackAction)
    {
        // InitiateScouting, InitiateSpeedScout and InitiateRescouting all write
        // instance.initiateScoutingResponse. Two of them running together leave the field holding
        // whichever finished last, and both callbacks then read that value.
        return CallService<GenericScoutingResponse>(INITIATE_SCOUTING_SERVICE_NAME, payload, response => instance.initiateScoutingResponse = response, callbackAction);
    }

    //initiate_speed_scout
    public static void InitiateSpeedScout(GenericScoutingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateSpeedScout(request, callbackAction);
    }

    public void StartCoroutineInitiateSpeedScout(GenericScoutingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateSpeedScout(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateSpeedScout(string payload, UnityAction callbackAction)
    {
        // Shares the GenericScoutingResponse type and the field initiateScoutingResponse with the
        // plain scouting call.
        return CallService<GenericScoutingResponse>(INITIATE_SPEED_SCOUT_SERVICE_NAME, payload, response => instance.initiateScoutingResponse = response, callbackAction);
    }

    //initiate_rescouting
    public static void InitiateRescouting(GenericScoutingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateRescouting(request, callbackAction);
    }

    public void StartCoroutineInitiateRescouting(GenericScoutingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateRescouting(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateRescouting(string payload, UnityAction callbackAction)
    {
        // A third writer of initiateScoutingResponse; a callback reading that field cannot tell
        // which of the three calls stored it.
        return CallService<GenericScoutingResponse>(INITIATE_RESCOUTING_SERVICE_NAME, payload, response => instance.initiateScoutingResponse = response, callbackAction);
    }

    //initiate_mass_speed_scout
    public static void InitiateMassSpeedScout(GenericMassScoutingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateMassSpeedScout(request, callbackAction);
    }

    public void StartCoroutineInitiateMassSpeedScout(GenericMassScoutingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateMassSpeedScout(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateMassSpeedScout(string payload, UnityAction callbackAction)
    {
        // The two mass scouting calls share instance.initiateMassScoutingResponse and parse only a
        // GenericResponse.
        return CallService<GenericResponse>(INITIATE_MASS_SPEED_SCOUT_SERVICE_NAME, payload, response => instance.initiateMassScoutingResponse = response, callbackAction);
    }

    //initiate_mass_rescouting
    public static void InitiateMassRescouting(GenericMassScoutingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateMassRescouting(request, callbackAction);
    }

    public void StartCoroutineInitiateMassRescouting(GenericMassScoutingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateMassRescouting(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateMassRescouting(string payload, UnityAction callbackAction)
    {
        // Same field as the mass speed scout call, so the two overwrite each other's result.
        return CallService<GenericResponse>(INITIATE_MASS_RESCOUTING_SERVICE_NAME, payload, response => instance.initiateMassScoutingResponse = response, callbackAction);
    }

    //cancel_session
    public static void CancelSession(GenericScoutingRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCancelSession(request, callbackAction);
    }

    public void StartCoroutineCancelSession(GenericScoutingRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCancelSession(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCancelSession(string payload, UnityAction callbackAction)
    {
        // Takes a GenericScoutingRequest like the speed scout calls but stores into its own field,
        // cancelSessionResponse.
        return CallService<GenericResponse>(CANCEL_SESSION_SERVICE_NAME, payload, response => instance.cancelSessionResponse = response, callbackAction);
    }

    //initiate_explore
    public static void InitiateExplore(InitiateExploreRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineInitiateExplore(request, callbackAction);
    }

    public void StartCoroutineInitiateExplore(InitiateExploreRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallInitiateExplore(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallInitiateExplore(string payload, UnityAction callbackAction)
    {
        // Starting an exploration parses InitiateExploreResponse, while the camp call below uses
        // GenericExploreResponse.
        return CallService<InitiateExploreResponse>(INITIATE_EXPLORE_SERVICE_NAME, payload, response => instance.initiateExploreResponse = response, callbackAction);
    }

    //camp_explore
    public static void CampExplore(GenericExploreRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineCampExplore(request, callbackAction);
    }

    public void StartCoroutineCampExplore(GenericExploreRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCampExplore(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallCampExplore(string payload, UnityAction callbackAction)
    {
        // Stored in instance.campExploreResponse with no "class" rewrite.
        return CallService<GenericExploreResponse>(CAMP_EXPLORE_SERVICE_NAME, payload, response => instance.campExploreResponse = response, callbackAction);
    }

    //move_explore
    public static void MoveExplore(MoveExploreRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineMoveExplore(request, callbackAction);
    }

    public void StartCoroutineMoveExplore(MoveExploreRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallMoveExplore(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallMoveExplore(string payload, UnityAction callbackAction)
    {
        // Each move is a separate POST, and retries resend the same serialized move after the
        // pause.
        return CallService<MoveExploreResponse>(MOVE_EXPLORE_SERVICE_NAME, payload, response => instance.moveExploreResponse = response, callbackAction);
    }

    //harvest_explore
    public static void HarvestExplore(HarvestExploreRequest request, UnityAction callbackAction)
    {
        instance.StartCoroutineHarvestExplore(request, callbackAction);
    }

    public void StartCoroutineHarvestExplore(HarvestExploreRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallHarvestExplore(JsonUtility.ToJson(request), callbackAction));
    }

    IEnumerator CallHarvestExplore(string payload, UnityAction callbackAction)
    {
        // The harvest answer is read as a GenericItemResponse, the same type the item and
        // marketplace calls use.
        return CallService<GenericItemResponse>(HARVEST_EXPLORE_SERVICE_NAME, payload, response => instance.harvestExploreResponse = response, callbackAction);
    }

    //GET UPDATE_PROFILE_ICON_ID
    public static void UpdateProfileIconId(string accountWalletId, string profileIconId, UnityAction callbackAction)
    {
        // Both ids are strings placed into the query string later; nothing is checked here.
        instance.StartCoroutineCallUpdateProfileIconId(accountWalletId, profileIconId, callbackAction);
    }

    public void StartCoroutineCallUpdateProfileIconId(string accountWalletId, string profileIconId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallUpdateProfileIconId(accountWalletId, profileIconId, callbackAction));
    }

    IEnumerator CallUpdateProfileIconId(string accountWalletId, string profileIconId, UnityAction callbackAction)
    {
        // The query string is part of servicePath, and the payload is null, so CallService sends a
        // GET to the base URL joined with this path and parameters.
        return CallService<GenericResponse>(UPDATE_PROFILE_ICON_ID_SERVICE_NAME + "?accountWalletId=" + accountWalletId + "&profileIconId=" + profileIconId, null, response => instance.updateProfileIconIdResponse = response, callbackAction);
    }

    //GET LEADERBOARD
    public static void GetLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetLeaderboard(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetLeaderboard(callbackAction, accountWalletId));
    }

    IEnumerator CallGetLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        // A GET with the wallet id as query parameter and the "class" rewrite on. The dojo, arena
        // and explore leaderboards do the same.
        return CallService<GetLeaderboardResponse>(GET_LEADERBOARD_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getLeaderboardResponse = response, callbackAction, classAsType: true);
    }

    //GET DOJO_LEADERBOARD
    public static void GetDojoLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetDojoLeaderboard(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetDojoLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetDojoLeaderboard(callbackAction, accountWalletId));
    }

    IEnumerator CallGetDojoLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        // Same pattern as GetLeaderboard, parsed as GetDojoLeaderboardResponse into its own field.
        return CallService<GetDojoLeaderboardResponse>(GET_DOJO_LEADERBOARD_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getDojoLeaderboardResponse = response, callbackAction, classAsType: true);
    }

    //GET ARENA_LEADERBOARD
    public static void GetArenaLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetArenaLeaderboard(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetArenaLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetArenaLeaderboard(callbackAction, accountWalletId));
    }

    IEnumerator CallGetArenaLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        // Parsed as GetArenaLeaderboardResponse with the "class" rewrite, stored in
        // getArenaLeaderboardResponse.
        return CallService<GetArenaLeaderboardResponse>(GET_ARENA_LEADERBOARD_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getArenaLeaderboardResponse = response, callbackAction, classAsType: true);
    }

    //GET VALOR_LEADERBOARD
    public static void GetValorLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetValorLeaderboard(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetValorLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetValorLeaderboard(callbackAction, accountWalletId));
    }

    IEnumerator CallGetValorLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        // Unlike the other leaderboards, classAsType is left off, so "class" keys in this answer
        // are not read into type fields.
        return CallService<GetValorLeaderboardResponse>(GET_VALOR_LEADERBOARD_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getValorLeaderboardResponse = response, callbackAction);
    }

    //GET AIRDROP_LEADERBOARD
    public static void GetAirdropLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetAirdropLeaderboard(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetAirdropLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetAirdropLeaderboard(callbackAction, accountWalletId));
    }

    IEnumerator CallGetAirdropLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        // The airdrop leaderboard is parsed with GetValorLeaderboardResponse, the same type as the
        // valor call, and stored in its own field, getAirdropLeaderboardResponse.
        return CallService<GetValorLeaderboardResponse>(GET_AIRDROP_LEADERBOARD_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getAirdropLeaderboardResponse = response, callbackAction);
    }

    //GET EXPLORE_LEADERBOARD
    public static void GetExploreLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetExploreLeaderboard(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetExploreLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetExploreLeaderboard(callbackAction, accountWalletId));
    }

    IEnumerator CallGetExploreLeaderboard(UnityAction callbackAction, string accountWalletId)
    {
        // Parsed as GetExploreLeaderboardResponse with the "class" rewrite on.
        return CallService<GetExploreLeaderboardResponse>(GET_EXPLORE_LEADERBOARD_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getExploreLeaderboardResponse = response, callbackAction, classAsType: true);
    }

    //GET ARENA_HISTORY
    public static void GetArenaHistory(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetArenaHistory(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetArenaHistory(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetArenaHistory(callbackAction, accountWalletId));
    }

    IEnumerator CallGetArenaHistory(UnityAction callbackAction, string accountWalletId)
    {
        // Arena history is a GET with the wallet id, parsed without the "class" rewrite.
        return CallService<GetArenaHistoryResponse>(GET_ARENA_HISTORY_SERVICE_NAME + "?accountWalletId=" + accountWalletId, null, response => instance.getArenaHistoryResponse = response, callbackAction);
    }

    // The one coroutine behind the calls above and the sign-in calls: GET servicePath (payload null) or POST the payload, up
    // to MAX_RETRY tries. A transport error or an answer that cannot be read or stored is stored as resultCode "1" and tried
    // again; resultCode "4" refreshes the session (unless refreshSession is false) and tries again. classAsType reads
    // "class" fields as "type"; polling waits on the request reporting callbackProgress (GetAll).
    IEnumerator CallService<T>(string servicePath, string payload, UnityAction<T> store, UnityAction callbackAction, bool classAsType = false, bool refreshSession = true, bool polling = false, UnityAction<float> callbackProgress = null)
    {
        // The loop state is the same as in the inline coroutines: tryCount starts at zero and
        // success stays false until a parsed answer ends the loop.
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                // Realtime wait between tries, independent of Time.timeScale. The first pass skips
                // it, so a request that succeeds at once adds no delay.
                yield return new WaitForSecondsRealtime(3);
            }
            // servicePath may already hold a query string, as in the leaderboard and profile icon
            // calls, and is joined to the base URL as is.
            string url = APIHelper.GetBaseGameServicesUrl() + servicePath;
            // A null payload chooses a GET, which comes with a download handler. Any non-null
            // payload, even an empty string, chooses a bare POST.
            using (UnityWebRequest webRequest = payload == null ? UnityWebRequest.Get(url) : new UnityWebRequest(url, "POST"))
            {
                APIHelper.SetRequestHeaders(webRequest);
                if (payload != null)
                {
                    // The POST needs both handlers attached by hand. Without the buffer, reading
                    // downloadHandler.text below would fail and every try would end as an
                    // Exception error.
                    webRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(payload));
                    webRequest.downloadHandler = new DownloadHandlerBuffer();
                }
                // Without polling, the send is awaited in a single yield. Only GetAll passes
                // polling here.
                if (!polling)
                {
                    yield return webRequest.SendWebRequest();
                }
                else
                {
                    // With polling the send is started and not awaited; the loop then watches
                    // isDone on the request itself.
                    webRequest.SendWebRequest();
                    while (!webRequest.isDone)
                    {
                        if (callbackProgress != null)
                        {
                            // downloadProgress is reported before each frame's yield, so the
                            // caller sees values rise from 0 towards 1. The value at completion is
                            // not reported, because the loop exits first.
                            callbackProgress(webRequest.downloadProgress);
                            yield return null;
                        }
                        else
                        {
                            // Without a progress callback the poll waits 0.2 seconds of scaled
                            // time, so it stretches with Time.timeScale.
                            yield return new WaitForSeconds(.2f);
                        }
                    }
                }
                // result: resultCode and resultMessage, which every response class carries
                GenericResponse result = null;
                // No default case: any other result leaves result null and success false, stores
                // nothing, and leads to another try.
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        // StoreError writes the failure into the caller's field through store and
                        // returns it as a GenericResponse, so the code check below can read it
                        // without knowing T.
                        result = StoreError(store, "ConnectionError");
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        result = StoreError(store, "DataProcessingError [" + webRequest.error + "]");
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        result = StoreError(store, "ProtocolError [" + webRequest.error + "]");
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            // Everything from reading the text to calling store sits in one try,
                            // so any exception there becomes a stored code "1" response.
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            if (classAsType)
                            {
                                // The rewrite runs before both parses, so the generic code read
                                // below sees the same text as T does.
                                resultText = resultText.Replace("\"class\":", "\"type\":");
                            }
                            // The text is parsed twice: once as T for the caller, and once as
                            // GenericResponse because T is unconstrained and its resultCode cannot
                            // be read directly. Both parses must succeed before store is called.
                            T response = JsonUtility.FromJson<T>(resultText);
                            result = JsonUtility.FromJson<GenericResponse>(resultText);
                            // store runs only after both parses, so a body that fails to parse
                            // never reaches the caller's field in part-parsed form.
                            store(response);
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            result = StoreError(store, "Exception [" + exc.Message + "]");
                        }
                        // After an exception, result is the StoreError response with code "1", so
                        // this only fires for a parsed server answer. For example, a server answer
                        // with code "4" on try 1 awaits the refresh, pauses three seconds and
                        // sends again.
                        if (refreshSession && result != null && result.resultCode != null && result.resultCode.Equals("4"))
                        {
                            success = false;
                            // The refresh coroutine is awaited here, inside the using block, so
                            // the old request is disposed only after the refresh finishes.
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        } while (!success && tryCount < MAX_RETRY);
        //invoke callback action
        if (callbackAction != null)
        {
            // Runs once after the final try. By then store has run for that try, unless the switch
            // matched no case, in which case the field keeps the previous value.
            callbackAction();
        }
    }

    // stores a response of type T holding only resultCode "1" and the message (T read from the same JSON fields)
    static GenericResponse StoreError<T>(UnityAction<T> store, string resultMessage)
    {
        // Builds the failure as a GenericResponse, which has the two fields every response here is
        // read by.
        GenericResponse error = new GenericResponse();
        error.resultCode = "1";
        error.resultMessage = resultMessage;
        // The error is serialized to JSON and parsed back as T, so T gets resultCode "1" and the
        // message in its own same-named fields. Its other fields, nested objects included, stay at
        // their defaults.
        store(JsonUtility.FromJson<T>(JsonUtility.ToJson(error)));
        // The GenericResponse is returned as well, so CallService can run its code check on the
        // failure the same way as on a parsed answer.
        return error;
    }
}
