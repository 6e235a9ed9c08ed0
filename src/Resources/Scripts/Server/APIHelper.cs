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
    IEnumerator CallGetBidsByItem(UnityAction callbackAction, string marketplaceItemId)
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
            using (UnityWebRequest webRequest = UnityWebRequest.Get(APIHelper.GetBaseGameServicesUrl() + GET_BIDS_BY_ITEM_SERVICE_NAME + "?marketplaceItemId=" + marketplaceItemId))
            {
                APIHelper.SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();
                // result
                GetMarketplaceItemBidsResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetMarketplaceItemBidsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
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
                            string resultText = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GetMarketplaceItemBidsResponse>(resultText);
                            instance.getMarketplaceItemBidsResponse = response;
                            success = true;
                        }
                        catch (Exception exc)
                        {
                            response = new GetMarketplaceItemBidsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + exc.Message + "]";
                            instance.getMarketplaceItemBidsResponse = response;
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

    //GET GYM_LIST
    public static void GetGymListService(UnityAction callbackAction)
    {
        instance.StartCoroutineCallGetGymListService(callbackAction);
    }

    public void StartCoroutineCallGetGymListService(UnityAction callbackAction)
    {
        StartCoroutine(instance.CallGetGymListService(callbackAction));
    }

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
            using (UnityWebRequest webRequest = UnityWebRequest.Get(APIHelper.GetBaseGameServicesUrl() + GET_GYM_LIST_SERVICE_NAME))
            {
                APIHelper.SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();
                // result
                GetGymListResponse response = null;
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        response = new GetGymListResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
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
            callbackAction();
        }
    }

    //GET EXPLORE_SESSIONS
    public static void GetExploreSessions(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetExploreSessions(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetExploreSessions(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetExploreSessions(callbackAction, accountWalletId));
    }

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
        instance.StartCoroutineListSettings(callbackAction);
    }

    public void StartCoroutineListSettings(UnityAction callbackAction)
    {
        StartCoroutine(instance.CallListSettings(callbackAction));
    }

    public void StoreClientSettings(SettingList clientSettings)
    {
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

    public void StoreFormulaSettings(SettingList formulaSettings)
    {
        AxieFormulaHelper.SetFormula(formulaSettings);
    }

    //ACCOUNT_WALLET
    public static void GetAll(UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        instance.StartCoroutineGetAll(callbackAction, callbackProgress);
    }

    public void StartCoroutineGetAll(UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        StartCoroutine(instance.CallGetAll(callbackAction, callbackProgress));
    }

    //get_account_wallet
    public static void GetAccountWallet(string accountWalletId, bool full, UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        instance.StartCoroutineGetAccountWallet(accountWalletId, full, callbackAction, callbackProgress);
    }

    public void StartCoroutineGetAccountWallet(string accountWalletId, bool full, UnityAction callbackAction, UnityAction<float> callbackProgress)
    {
        StartCoroutine(instance.CallGetAccountWallet(accountWalletId, full, callbackAction, callbackProgress));
    }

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
            string baseUrl = APIHelper.GetBaseGameServicesUrl();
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
                webRequest.SendWebRequest();
                while (!webRequest.isDone){
                    if (callbackProgress != null) {
                        callbackProgress(webRequest.downloadProgress);
                        yield return null;
                    } else {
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
                            GetAccountWalletResponse result = JsonUtility.FromJson<GetAccountWalletResponse>(resultText);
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
                        if (response != null && response.response != null && response.resultCode != null && response.resultCode.Equals("4"))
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
        instance.StartCoroutineGetAccountItems(accountWalletId, callbackAction);
    }

    public void StartCoroutineGetAccountItems(string accountWalletId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallGetAccountItems(accountWalletId, callbackAction));
    }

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
                            GetAccountItemsResponse result = JsonUtility.FromJson<GetAccountItemsResponse>(resultText);
                            response = new GetAccountItemsResponseWrapper();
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
        if (StringUtil.IsNotBlank(AxieSessionHelper.GetTransactionId()))
        {
            request.data.transactionId = AxieSessionHelper.GetTransactionId();
        }
        instance.StartCoroutineChallengeDojo(request, callbackAction);
    }

    public void StartCoroutineChallengeDojo(ChallengeDojoRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallChallengeDojo(JsonUtility.ToJson(request), callbackAction));
    }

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
            using (UnityWebRequest webRequest = new UnityWebRequest(APIHelper.GetBaseGameServicesUrl() + CHALLENGE_DOJO_SERVICE_NAME, "POST"))
            {
                APIHelper.SetRequestHeaders(webRequest);
                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(payload);
                webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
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
        instance.StartCoroutineSetDojoMaster(request, callbackAction);
    }

    public void StartCoroutineSetDojoMaster(SetDojoMasterRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSetDojoMaster(JsonUtility.ToJson(request), callbackAction));
    }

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
        instance.StartCoroutineMergeScroll(request, callbackAction);
    }

    public void StartCoroutineMergeScroll(GenericItemBaseRequest request, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallMergeScroll(JsonUtility.ToJson(request), callbackAction));
    }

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
}
