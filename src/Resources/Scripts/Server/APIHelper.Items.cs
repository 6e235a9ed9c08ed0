using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
#if API_ACTIVE
using SkyMavis.AxieMixer;
#endif
using UnityEngine.Events;
using TMPro;
using System;
using UnityEngine.UI;

public partial class APIHelper : MonoBehaviour
{
    public static void UpgradeItem(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallUpgradeItem(accountWalletId, accountItemId, 1, callbackAction);
    }

    public static void UpgradeItem(string accountWalletId, string accountItemId, int count, UnityAction callbackAction)
    {
        instance.StartCoroutineCallUpgradeItem(accountWalletId, accountItemId, count, callbackAction);
    }

    public void StartCoroutineCallUpgradeItem(string accountWalletId, string accountItemId, int count, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallUpgradeItem(accountWalletId, accountItemId, count, callbackAction));
    }

    IEnumerator CallUpgradeItem(string accountWalletId, string accountItemId, int count, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + UPGRADE_ITEM_SERVICE_NAME + "?id=" + accountItemId + "&accountWalletId=" + accountWalletId + "&count=" + count))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GenericItemResponse response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.upgradeItemResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.upgradeItemResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.upgradeItemResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GenericItemResponse>(returnedJson);
                            instance.upgradeItemResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.upgradeItemResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void EnchantItem(string accountWalletId, string accountItemId, string enchantItemBaseId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallEnchantItem(accountWalletId, accountItemId, enchantItemBaseId, callbackAction);
    }

    public void StartCoroutineCallEnchantItem(string accountWalletId, string accountItemId, string enchantItemBaseId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallEnchantItem(accountWalletId, accountItemId, enchantItemBaseId, callbackAction));
    }

    IEnumerator CallEnchantItem(string accountWalletId, string accountItemId, string enchantItemBaseId, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + ENCHANT_ITEM_SERVICE_NAME + "?id=" + accountItemId + "&accountWalletId=" + accountWalletId + "&enchantItemBaseId=" + enchantItemBaseId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GenericItemResponse response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.enchantItemResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.enchantItemResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.enchantItemResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GenericItemResponse>(returnedJson);
                            instance.enchantItemResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.enchantItemResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }


    public static void ResetItem(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallResetItem(accountWalletId, accountItemId, 1, callbackAction);
    }

    public void StartCoroutineCallResetItem(string accountWalletId, string accountItemId, int count, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallResetItem(accountWalletId, accountItemId, count, callbackAction));
    }

    IEnumerator CallResetItem(string accountWalletId, string accountItemId, int count, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + RESET_ITEM_SERVICE_NAME + "?id=" + accountItemId + "&accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GenericItemResponse response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.resetItemResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.resetItemResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.resetItemResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GenericItemResponse>(returnedJson);
                            instance.resetItemResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.resetItemResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void SalvageItem(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallSalvageItem(accountWalletId, accountItemId, callbackAction);
    }

    public void StartCoroutineCallSalvageItem(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSalvageItem(accountWalletId, accountItemId, callbackAction));
    }

    IEnumerator CallSalvageItem(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + SALVAGE_ITEM_SERVICE_NAME + "?id=" + accountItemId + "&accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GenericItemResponse response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.salvageItemResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.salvageItemResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.salvageItemResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GenericItemResponse>(returnedJson);
                            instance.salvageItemResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.salvageItemResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void SalvageScroll(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        instance.StartCoroutineCallSalvageScroll(accountWalletId, accountItemId, callbackAction);
    }

    public void StartCoroutineCallSalvageScroll(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        StartCoroutine(instance.CallSalvageScroll(accountWalletId, accountItemId, callbackAction));
    }

    IEnumerator CallSalvageScroll(string accountWalletId, string accountItemId, UnityAction callbackAction)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + SALVAGE_SCROLL_SERVICE_NAME + "?id=" + accountItemId + "&accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GenericItemResponse response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.salvageScrollResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.salvageScrollResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GenericItemResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.salvageScrollResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GenericItemResponse>(returnedJson);
                            instance.salvageScrollResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GenericItemResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.salvageScrollResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void GetItemsByListType(UnityAction callbackAction, string listType)
    {
        instance.StartCoroutineCallGetItemsByListType(callbackAction, listType);
    }

    public void StartCoroutineCallGetItemsByListType(UnityAction callbackAction, string listType)
    {
        StartCoroutine(instance.CallGetItemsByListType(callbackAction, listType));
    }

    IEnumerator CallGetItemsByListType(UnityAction callbackAction, string listType)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_ITEMS_BY_LIST_TYPE_SERVICE_NAME + "?listType=" + listType))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GetMarketplaceItemsResponse response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GetMarketplaceItemsResponse>(returnedJson);
                            instance.getMarketplaceItemsResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GetMarketplaceItemsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.getMarketplaceItemsResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void GetItemsByAccount(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetItemsByAccount(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetItemsByAccount(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetItemsByAccount(callbackAction, accountWalletId));
    }

    IEnumerator CallGetItemsByAccount(UnityAction callbackAction, string accountWalletId)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_ITEMS_BY_ACCOUNT_SERVICE_NAME + "?accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GetMarketplaceItemsResponse response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GetMarketplaceItemsResponse>(returnedJson);
                            instance.getMarketplaceItemsResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GetMarketplaceItemsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.getMarketplaceItemsResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void GetItemsByType(UnityAction callbackAction, string itemType)
    {
        instance.StartCoroutineCallGetItemsByType(callbackAction, itemType);
    }

    public void StartCoroutineCallGetItemsByType(UnityAction callbackAction, string itemType)
    {
        StartCoroutine(instance.CallGetItemsByType(callbackAction, itemType));
    }

    IEnumerator CallGetItemsByType(UnityAction callbackAction, string itemType)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_ITEMS_BY_TYPE_SERVICE_NAME + "?itemType=" + itemType))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GetMarketplaceItemsResponse response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GetMarketplaceItemsResponse>(returnedJson);
                            instance.getMarketplaceItemsResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GetMarketplaceItemsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.getMarketplaceItemsResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void GetItemsByBase(UnityAction callbackAction, string itemBaseId)
    {
        instance.StartCoroutineCallGetItemsByBase(callbackAction, itemBaseId);
    }

    public void StartCoroutineCallGetItemsByBase(UnityAction callbackAction, string itemBaseId)
    {
        StartCoroutine(instance.CallGetItemsByBase(callbackAction, itemBaseId));
    }

    IEnumerator CallGetItemsByBase(UnityAction callbackAction, string itemBaseId)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_ITEMS_BY_BASE_SERVICE_NAME + "?itemBaseId=" + itemBaseId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GetMarketplaceItemsResponse response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ConnectionError";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.DataProcessingError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "DataProcessingError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        response = new GetMarketplaceItemsResponse();
                        response.resultCode = "1";
                        response.resultMessage = "ProtocolError [" + webRequest.error + "]";
                        instance.getMarketplaceItemsResponse = response;
                        break;
                    case UnityWebRequest.Result.Success:
                        try
                        {
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GetMarketplaceItemsResponse>(returnedJson);
                            instance.getMarketplaceItemsResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GetMarketplaceItemsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
                            instance.getMarketplaceItemsResponse = response;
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void GetBidsByAccount(UnityAction callbackAction, string accountWalletId)
    {
        instance.StartCoroutineCallGetBidsByAccount(callbackAction, accountWalletId);
    }

    public void StartCoroutineCallGetBidsByAccount(UnityAction callbackAction, string accountWalletId)
    {
        StartCoroutine(instance.CallGetBidsByAccount(callbackAction, accountWalletId));
    }

    IEnumerator CallGetBidsByAccount(UnityAction callbackAction, string accountWalletId)
    {
        int tryCount = 0;
        bool success = false;
        do
        {
            tryCount++;
            if (tryCount > 1)
            {
                yield return new WaitForSecondsRealtime(3f);
            }
            using (UnityWebRequest webRequest = UnityWebRequest.Get(GetBaseGameServicesUrl() + GET_BIDS_BY_ACCOUNT_SERVICE_NAME + "?accountWalletId=" + accountWalletId))
            {
                SetRequestHeaders(webRequest);
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        GetMarketplaceItemBidsResponse response = new GetMarketplaceItemBidsResponse();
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
                            string returnedJson = webRequest.downloadHandler.text;
                            ReadResponseHeaders(webRequest);
                            response = JsonUtility.FromJson<GetMarketplaceItemBidsResponse>(returnedJson);
                            instance.getMarketplaceItemBidsResponse = response;
                            success = true;
                        }
                        catch (Exception e)
                        {
                            response = new GetMarketplaceItemBidsResponse();
                            response.resultCode = "1";
                            response.resultMessage = "Exception [" + e.Message + "]";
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

        if (callbackAction != null)
        {
            callbackAction();
        }
    }

    public static void GetBidsByItem(UnityAction callbackAction, string marketplaceItemId)
    {
        instance.StartCoroutineCallGetBidsByItem(callbackAction, marketplaceItemId);
    }

    public void StartCoroutineCallGetBidsByItem(UnityAction callbackAction, string marketplaceItemId)
    {
        StartCoroutine(instance.CallGetBidsByItem(callbackAction, marketplaceItemId));
    }
}
