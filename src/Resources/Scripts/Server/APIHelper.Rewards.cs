/*
 * Sends GET requests to the game services server for gym sessions, gym earnings, blessings, item
 * use, quest claims and mail, and stores each parsed reply on a field of the shared instance. Each
 * public static method goes through instance to a method that starts a coroutine on the component.
 * The coroutine builds a URL from GetBaseGameServicesUrl, a service-name constant and query
 * parameters, then sets headers and sends the request. Any transport or parse failure becomes a
 * locally built response with resultCode "1", and a reply with resultCode "4" makes the coroutine
 * wait on RefreshSessionIfExpired and try again. Attempts stop at the first other parsed reply or
 * when the count reaches MAX_RETRY, and only then does the callback run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;

public partial class APIHelper : MonoBehaviour
{
    /// <summary>
    /// Coroutine that fetches gym owner sessions for a wallet into
    /// instance.getGymOwnerSessionsResponse. Every coroutine below repeats this shape: a do-while
    /// retry loop, one UnityWebRequest per attempt, a switch on the transfer result, and a callback
    /// after the loop.
    /// </summary>
    IEnumerator CallGetGymOwnerSessionsService(string accountWalletId, UnityAction callbackAction)
    {
        // tryCount counts attempts including the first. The loop condition compares it with
        // MAX_RETRY only after an attempt, so the first request is made even when MAX_RETRY is 1
        // or less.
        var tryCount = 0;
        // success becomes true only when a successful transfer parses without throwing and its
        // resultCode is not "4". Every other outcome leaves it false, so the loop tries again
        // while attempts remain.
        var success = false;
        do
        {
            tryCount++;
            // The pause applies only before retries. Attempt 1 sends at once, attempt 2 waits 3
            // seconds first, and attempt 3 waits another 3. WaitForSecondsRealtime counts unscaled
            // time, so a paused or slowed Time.timeScale does not stretch the delay.
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // Here the wallet id is sent as id. The using block disposes the request at the end of
            // each attempt, so every retry builds a fresh UnityWebRequest instead of resending a
            // finished one.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_GYM_OWNER_SESSIONS_SERVICE_NAME + "?id=" + accountWalletId))
            {
                // Headers are set on each new request before SendWebRequest, because
                // UnityWebRequest does not allow header changes once the request has been sent.
                SetRequestHeaders(webRequest);
                // Yielding the send operation suspends the coroutine until the transfer finishes.
                // After that, webRequest.result holds one of the cases handled below.
                yield return webRequest.SendWebRequest();

                // Each case overwrites instance.getGymOwnerSessionsResponse with this attempt's
                // outcome. When the callback runs, the field therefore reflects the last attempt,
                // not the first.
                GetGymOwnerSessionsResponse resp = null;
                switch (webRequest.result)
                {
                    // A transport failure is turned into a response object with resultCode "1", so
                    // callers read one field for both client-side and server-side outcomes.
                    // success stays false, so this case is retried.
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GetGymOwnerSessionsResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.getGymOwnerSessionsResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GetGymOwnerSessionsResponse();
                        resp.resultCode = "1";
                        // The request's error text is appended in brackets. The ConnectionError
                        // case stores only its fixed text.
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getGymOwnerSessionsResponse = resp;
                        break;
                    // ProtocolError is the result for HTTP error status codes, so a 4xx or 5xx
                    // reply is retried like a network failure and its body is never parsed.
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GetGymOwnerSessionsResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getGymOwnerSessionsResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            // ReadResponseHeaders runs before the body is parsed. An exception
                            // from it, like one from FromJson, lands in the catch below and leaves
                            // success false.
                            ReadResponseHeaders(webRequest);

                            // JsonUtility fills only the fields whose names match JSON keys and
                            // leaves the others at their defaults. A reply carrying a server error
                            // code still parses and sets success, so no retry follows unless that
                            // code is "4".
                            resp = JsonUtility.FromJson<GetGymOwnerSessionsResponse>(jsonContent);
                            instance.getGymOwnerSessionsResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            // A parse or header-reading exception is reported as resultCode "1"
                            // with the exception message. The attempt is then retried like a
                            // transport failure.
                            resp = new GetGymOwnerSessionsResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.getGymOwnerSessionsResponse = resp;
                        }

                        // Code "4" is the only server result that causes another attempt: success
                        // is reset and the coroutine waits for RefreshSessionIfExpired before
                        // looping. The null checks cover a null parse result and a reply without
                        // resultCode. If this happens on the last attempt, the loop ends with the
                        // stored response still holding "4".
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            // Yielding the IEnumerator runs RefreshSessionIfExpired as a nested
                            // coroutine, so the next attempt and its SetRequestHeaders call start
                            // only after it finishes. Because this is inside the using block, the
                            // old request is disposed only after the refresh.
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback runs once, after the final attempt, whether that attempt succeeded or not.
        // It takes no arguments, so callers must inspect
        // instance.getGymOwnerSessionsResponse.resultCode to learn the outcome. A null callback is
        // skipped.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry point that reaches the component through instance, which must be assigned
    /// before any call or a NullReferenceException follows. It returns immediately, and the result
    /// arrives later through abandonGymResponse and the callback.
    /// </summary>
    public static void AbandonGym(string accountWalletId, string gymOwnerSessionId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallAbandonGym(accountWalletId, gymOwnerSessionId, callbackAction);
    }

    /// <summary>
    /// Starts the abandon coroutine on this component. If the component's GameObject is deactivated
    /// or destroyed before the coroutine ends, Unity stops it and the callback never runs.
    /// </summary>
    public void StartCoroutineCallAbandonGym(string accountWalletId, string gymOwnerSessionId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallAbandonGym(accountWalletId, gymOwnerSessionId, callbackAction));
    }

    /// <summary>
    /// Abandons a gym session with the same retry, error and refresh handling as the gym sessions
    /// coroutine. The reply is parsed as CollectGymEarningResponse and stored in
    /// instance.abandonGymResponse.
    /// </summary>
    IEnumerator CallAbandonGym(string accountWalletId, string gymOwnerSessionId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The session id goes in id and the wallet id in accountWalletId. The quest and mail
            // calls further down do the reverse and put the wallet in id.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + ABANDON_GYM_SERVICE_NAME + "?id=" + gymOwnerSessionId + "&accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                CollectGymEarningResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.abandonGymResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.abandonGymResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.abandonGymResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The abandon reply shares the CollectGymEarningResponse type with the
                            // earning calls. Any field of that type missing from this endpoint's
                            // JSON keeps its default value.
                            resp = JsonUtility.FromJson<CollectGymEarningResponse>(jsonContent);
                            instance.abandonGymResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new CollectGymEarningResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.abandonGymResponse = resp;
                        }

                        // After a code "4" refresh, the next attempt resends the same session and
                        // wallet ids, because the URL parameters never change between attempts.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // This runs after the last attempt with no success flag passed. abandonGymResponse is the
        // only record of whether the gym was actually abandoned.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for collecting earnings from one gym session. It forwards both ids and the
    /// callback unchanged.
    /// </summary>
    public static void CollectGymEarning(string accountWalletId, string gymOwnerSessionId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallCollectGymEarning(accountWalletId, gymOwnerSessionId, callbackAction);
    }

    /// <summary>
    /// Coroutine starter for the single-gym collect. It runs on this component, so its lifetime
    /// follows the component's GameObject.
    /// </summary>
    public void StartCoroutineCallCollectGymEarning(string accountWalletId, string gymOwnerSessionId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectGymEarning(accountWalletId, gymOwnerSessionId, callbackAction));
    }

    /// <summary>
    /// Collects one gym session's earnings into instance.collectGymEarningResponse. Apart from the
    /// service constant and the target field, the flow matches the abandon coroutine step for step.
    /// </summary>
    IEnumerator CallCollectGymEarning(string accountWalletId, string gymOwnerSessionId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The query shape matches the abandon call, with the session id as id plus
            // accountWalletId.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + COLLECT_GYM_EARNING_SERVICE_NAME + "?id=" + gymOwnerSessionId + "&accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                CollectGymEarningResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.collectGymEarningResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.collectGymEarningResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.collectGymEarningResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // success is set right after parsing, so a server refusal with a code
                            // other than "4" is stored and not retried. Retrying applies only to
                            // transport failures, parse failures and code "4".
                            resp = JsonUtility.FromJson<CollectGymEarningResponse>(jsonContent);
                            instance.collectGymEarningResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new CollectGymEarningResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.collectGymEarningResponse = resp;
                        }

                        // A repeated collect after a session refresh asks the server for the same
                        // session again, so whether earnings can be collected twice depends on the
                        // server, not on this loop.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback fires once per call, after the retries end, and it fires on failure as
        // well.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for collecting earnings from all of a wallet's gyms. It takes only the wallet
    /// id, and no session is named.
    /// </summary>
    public static void CollectAllGymEarning(string accountWalletId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallCollectAllGymEarning(accountWalletId, callbackAction);
    }

    /// <summary>
    /// Starts the collect-all coroutine on this component. Each call starts an independent
    /// coroutine, so calling twice sends two request sequences.
    /// </summary>
    public void StartCoroutineCallCollectAllGymEarning(string accountWalletId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectAllGymEarning(accountWalletId, callbackAction));
    }

    /// <summary>
    /// Collects all gym earnings for a wallet into instance.collectAllGymEarningResponse, with the
    /// same retry and refresh loop as the single-gym collect.
    /// </summary>
    IEnumerator CallCollectAllGymEarning(string accountWalletId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // Only accountWalletId is sent, under that parameter name rather than id, unlike the
            // single-gym calls.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + COLLECT_ALL_GYM_EARNING_SERVICE_NAME + "?accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                CollectGymEarningResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.collectAllGymEarningResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.collectAllGymEarningResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new CollectGymEarningResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.collectAllGymEarningResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The result goes to a separate field from collectGymEarningResponse,
                            // so a single collect and a collect-all do not overwrite each other.
                            // Two overlapping calls of the same kind do share one field, and
                            // whichever finishes last wins.
                            resp = JsonUtility.FromJson<CollectGymEarningResponse>(jsonContent);
                            instance.collectAllGymEarningResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new CollectGymEarningResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.collectAllGymEarningResponse = resp;
                        }

                        // Code "4" here resets success and refreshes, so the whole collect-all
                        // request is sent again.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback runs after the loop; collectAllGymEarningResponse then holds the last
        // attempt's outcome.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for the blessing request. It takes only the wallet id.
    /// </summary>
    public static void ReceiveBlessing(string accountWalletId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallReceiveBlessing(accountWalletId, callbackAction);
    }

    /// <summary>
    /// Starts the blessing coroutine on this component and returns without waiting.
    /// </summary>
    public void StartCoroutineCallReceiveBlessing(string accountWalletId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallReceiveBlessing(accountWalletId, callbackAction));
    }

    /// <summary>
    /// Requests a blessing for a wallet and stores the reply, or a locally built failure, in
    /// instance.receiveBlessingResponse.
    /// </summary>
    IEnumerator CallReceiveBlessing(string accountWalletId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The wallet id is the only parameter, sent as id.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + RECEIVE_BLESSING_SERVICE_NAME + "?id=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                ReceiveBlessingResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new ReceiveBlessingResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.receiveBlessingResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new ReceiveBlessingResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.receiveBlessingResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new ReceiveBlessingResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.receiveBlessingResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The reply is parsed into ReceiveBlessingResponse, its own type,
                            // unlike the gym and item calls that share response types.
                            resp = JsonUtility.FromJson<ReceiveBlessingResponse>(jsonContent);
                            instance.receiveBlessingResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new ReceiveBlessingResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.receiveBlessingResponse = resp;
                        }

                        // A blessing attempt that returns "4" is followed by a refresh and a full
                        // resend, and it counts toward MAX_RETRY like any other attempt.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback does not receive the response; callers read receiveBlessingResponse.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for using an item. quantity is passed through unchanged with no range check
    /// here, so zero or negative values reach the server as written.
    /// </summary>
    public static void UseItem(string accountWalletId, string accountItemId, int quantity, UnityAction callbackAction)
    {
        instance.StartCoroutineCallUseItem(accountWalletId, accountItemId, quantity, callbackAction);
    }

    /// <summary>
    /// Starts the item-use coroutine on this component with all four arguments captured for the
    /// whole retry sequence.
    /// </summary>
    public void StartCoroutineCallUseItem(string accountWalletId, string accountItemId, int quantity, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallUseItem(accountWalletId, accountItemId, quantity, callbackAction));
    }

    /// <summary>
    /// Uses a quantity of an account item and stores the reply in instance.useItemResponse. The
    /// retry, error and refresh handling matches the other coroutines.
    /// </summary>
    IEnumerator CallUseItem(string accountWalletId, string accountItemId, int quantity, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The item id goes in id, followed by the wallet and the quantity. For example, a
            // quantity of 3 is appended as "&quantity=3" through int.ToString.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + USE_ITEM_SERVICE_NAME + "?id=" + accountItemId + "&accountWalletId=" + accountWalletId + "&quantity=" + quantity.ToString()))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                GenericItemResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.useItemResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.useItemResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.useItemResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // GenericItemResponse is the type shared with the quest and mail
                            // collect calls. Each call still writes its own field, here
                            // useItemResponse.
                            resp = JsonUtility.FromJson<GenericItemResponse>(jsonContent);
                            instance.useItemResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new GenericItemResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.useItemResponse = resp;
                        }

                        // After a refresh, the same item id and quantity are sent again on the
                        // next attempt.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // Runs the callback once the loop ends. useItemResponse then holds either the parsed reply
        // or a resultCode "1" failure.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for claiming one quest's reward, identified by questBaseId.
    /// </summary>
    public static void ClaimQuest(string accountWalletId, string questBaseId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallClaimQuest(accountWalletId, questBaseId, callbackAction);
    }

    /// <summary>
    /// Starts the quest-claim coroutine on this component.
    /// </summary>
    public void StartCoroutineCallClaimQuest(string accountWalletId, string questBaseId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallClaimQuest(accountWalletId, questBaseId, callbackAction));
    }

    /// <summary>
    /// Claims a single quest into instance.claimQuestResponse, using the same loop as the other
    /// coroutines.
    /// </summary>
    IEnumerator CallClaimQuest(string accountWalletId, string questBaseId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The wallet id is sent as id and the quest as questBaseId, the reverse of the gym
            // calls where id held the session.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + CLAIM_QUEST_SERVICE_NAME + "?id=" + accountWalletId + "&questBaseId=" + questBaseId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                GenericItemResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.claimQuestResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.claimQuestResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.claimQuestResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The result goes to claimQuestResponse, which is distinct from
                            // claimAllQuestsResponse and claimAllSeasonQuestsResponse, so single
                            // and bulk claims keep separate results.
                            resp = JsonUtility.FromJson<GenericItemResponse>(jsonContent);
                            instance.claimQuestResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new GenericItemResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.claimQuestResponse = resp;
                        }

                        // On code "4", the same quest claim is resent after
                        // RefreshSessionIfExpired completes.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback runs after the last attempt regardless of outcome.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for collecting one mail's contents, identified by accountMailId.
    /// </summary>
    public static void CollectMail(string accountWalletId, string accountMailId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallCollectMail(accountWalletId, accountMailId, callbackAction);
    }

    /// <summary>
    /// Starts the mail-collect coroutine on this component.
    /// </summary>
    public void StartCoroutineCallCollectMail(string accountWalletId, string accountMailId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallCollectMail(accountWalletId, accountMailId, callbackAction));
    }

    /// <summary>
    /// Collects one mail for a wallet into instance.collectMailResponse, with the shared retry and
    /// refresh handling.
    /// </summary>
    IEnumerator CallCollectMail(string accountWalletId, string accountMailId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The wallet id is sent as id and the mail as accountMailId. RemoveMail builds the
            // same query.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + COLLECT_MAIL_SERVICE_NAME + "?id=" + accountWalletId + "&accountMailId=" + accountMailId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                GenericItemResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.collectMailResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.collectMailResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.collectMailResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The reply is parsed as GenericItemResponse, the same type as item
                            // use and quest claims.
                            resp = JsonUtility.FromJson<GenericItemResponse>(jsonContent);
                            instance.collectMailResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new GenericItemResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.collectMailResponse = resp;
                        }

                        // A code "4" reply leads to a refresh and a resend of the same mail id.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // Runs the callback once retries end, whatever collectMailResponse holds.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for removing one mail. The arguments match CollectMail.
    /// </summary>
    public static void RemoveMail(string accountWalletId, string accountMailId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallRemoveMail(accountWalletId, accountMailId, callbackAction);
    }

    /// <summary>
    /// Starts the mail-removal coroutine on this component.
    /// </summary>
    public void StartCoroutineCallRemoveMail(string accountWalletId, string accountMailId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallRemoveMail(accountWalletId, accountMailId, callbackAction));
    }

    /// <summary>
    /// Removes one mail and stores the reply in instance.removeMailResponse, using the loop shared
    /// by all coroutines here.
    /// </summary>
    IEnumerator CallRemoveMail(string accountWalletId, string accountMailId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The query matches CollectMail exactly; only the service constant differs, so the two
            // calls are told apart only by endpoint.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + REMOVE_MAIL_SERVICE_NAME + "?id=" + accountWalletId + "&accountMailId=" + accountMailId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                GenericResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GenericResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.removeMailResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GenericResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.removeMailResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GenericResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.removeMailResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The reply is parsed as GenericResponse, not the GenericItemResponse
                            // used by CollectMail, so the JSON is read only into GenericResponse's
                            // fields.
                            resp = JsonUtility.FromJson<GenericResponse>(jsonContent);
                            instance.removeMailResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new GenericResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.removeMailResponse = resp;
                        }

                        // Code "4" triggers a refresh and a resend of the same removal, and the
                        // attempt counts toward MAX_RETRY.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback follows the final attempt. removeMailResponse then holds that attempt's
        // result.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for claiming every claimable quest for a wallet at once.
    /// </summary>
    public static void ClaimAllQuests(string accountWalletId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallClaimAllQuests(accountWalletId, callbackAction);
    }

    /// <summary>
    /// Starts the claim-all coroutine on this component.
    /// </summary>
    public void StartCoroutineCallClaimAllQuests(string accountWalletId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallClaimAllQuests(accountWalletId, callbackAction));
    }

    /// <summary>
    /// Claims all quests into instance.claimAllQuestsResponse, with the same retry, error and
    /// refresh handling.
    /// </summary>
    IEnumerator CallClaimAllQuests(string accountWalletId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // Only the wallet id is sent, as id; no quest is named.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + CLAIM_ALL_QUESTS_SERVICE_NAME + "?id=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                GenericItemResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.claimAllQuestsResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.claimAllQuestsResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.claimAllQuestsResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The bulk claim is parsed into GenericItemResponse like the single
                            // claim, but it is kept in its own field.
                            resp = JsonUtility.FromJson<GenericItemResponse>(jsonContent);
                            instance.claimAllQuestsResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new GenericItemResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.claimAllQuestsResponse = resp;
                        }

                        // A refresh on code "4" leads to the whole bulk claim being sent again.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // Runs the callback once after the loop. Callers check claimAllQuestsResponse for the
        // outcome.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }

    /// <summary>
    /// Static entry for claiming all season quests for a wallet.
    /// </summary>
    public static void ClaimAllSeasonQuests(string accountWalletId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallClaimAllSeasonQuests(accountWalletId, callbackAction);
    }

    /// <summary>
    /// Starts the season claim-all coroutine on this component.
    /// </summary>
    public void StartCoroutineCallClaimAllSeasonQuests(string accountWalletId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallClaimAllSeasonQuests(accountWalletId, callbackAction));
    }

    /// <summary>
    /// Claims all season quests into instance.claimAllSeasonQuestsResponse. It differs from the
    /// claim-all coroutine only in the service constant and the target field.
    /// </summary>
    IEnumerator CallClaimAllSeasonQuests(string accountWalletId, UnityAction callbackAction)
    {
        var tryCount = 0;
        var success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3);
            }

            // The wallet id is sent as id with no other parameters, like the claim-all request.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + CLAIM_ALL_SEASON_QUESTS_SERVICE_NAME + "?id=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                GenericItemResponse resp = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ConnectionError";
                        instance.claimAllSeasonQuestsResponse = resp;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.claimAllSeasonQuestsResponse = resp;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        resp = new GenericItemResponse();
                        resp.resultCode = "1";
                        resp.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.claimAllSeasonQuestsResponse = resp;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            var jsonContent = webRequest.downloadHandler.text;

                            ReadResponseHeaders(webRequest);

                            // The reply is stored in claimAllSeasonQuestsResponse, so it does not
                            // replace the result of a plain claim-all.
                            resp = JsonUtility.FromJson<GenericItemResponse>(jsonContent);
                            instance.claimAllSeasonQuestsResponse = resp;
                            success = true;
                        }
                        catch (System.Exception e)
                        {
                            resp = new GenericItemResponse();
                            resp.resultCode = "1";
                            resp.resultMessage = "Exception [" + e.Message + "]";
                            instance.claimAllSeasonQuestsResponse = resp;
                        }

                        // On code "4" the season claim is sent again after
                        // RefreshSessionIfExpired, while attempts remain below MAX_RETRY.
                        if (resp != null && resp.resultCode != null && resp.resultCode.Equals("4"))
                        {
                            success = false;
                            yield return RefreshSessionIfExpired();
                        }
                        break;
                }
            }
        }
        while (!success && tryCount < MAX_RETRY);

        // The callback runs after the final attempt, successful or not, and takes no arguments.
        if (callbackAction != null)
        {
            callbackAction();
        }
        yield break;
    }
}
