/*
 * Lists the account's mail as one node per active, unexpired message and sends collect and remove
 * requests through APIHelper. InitiateMailboxUIList rebuilds the nodes from a fresh list. Each
 * node calls back into CollectMail or RemoveMail, which show the connecting panel and hand
 * APIHelper a callback. The callbacks reload the lobby, read the response stored on
 * APIHelper.instance, and show either the rewards or an error panel. GetUncollectedMailCount
 * counts from the last list passed in.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MailboxController : MonoBehaviour
{
    public AxieLobbyController lobbyController;
    public GameObject mailboxPanel;
    public ScrollRect scrollRect;
    public GameObject contentRoot;
    public ObtainedController obtainedController;

    public GameObject emptyMailboxNode;
    public GameObject mailboxNodePrefab;
    /// <summary>
    /// Nodes built by the last InitiateMailboxUIList call. RemoveAllNodes destroys their objects
    /// before the list is replaced.
    /// </summary>
    public List<MailboxNodeController> mailboxNodeControllers;
    public List<AccountMailObj> accountMailList;


    /// <summary>
    /// Counts mail that is active, not yet expired and not collected. An expiry equal to the
    /// current second counts as expired, and with no list yet the count is 0.
    /// </summary>
    public int GetUncollectedMailCount()
    {
        int uncollectedMailCount = 0;
        if (accountMailList != null)
        {
            long currentUnixTime = DateUtil.GetCurrentUnixTimestamp();
            foreach (AccountMailObj accountMail in accountMailList)
            {
                if (accountMail.active == 1)
                {
                    if (accountMail.expiryDate > currentUnixTime)
                    {
                        if (accountMail.collected == 0)
                        {
                            uncollectedMailCount++;
                        }
                    }
                }
            }
        }
        return uncollectedMailCount;
    }

    public void RemoveAllNodes()
    {
        if (mailboxNodeControllers != null)
        {
            foreach (MailboxNodeController mailboxNode in mailboxNodeControllers)
            {
                // DestroyImmediate removes each object within this call, not at the end of the
                // frame.
                DestroyImmediate(mailboxNode.gameObject);
            }
        }
    }

    /// <summary>
    /// Mail is filtered on active and expiry only, so collected mail that has not expired still
    /// gets a node, shown with its remove button.
    /// </summary>
    public void InitiateMailboxUIList(List<AccountMailObj> accountMailList)
    {
        RemoveAllNodes();
        this.accountMailList = accountMailList;
        long currentUnixTime = DateUtil.GetCurrentUnixTimestamp();
        mailboxNodeControllers = new List<MailboxNodeController>();
        for (int i = 0; i < accountMailList.Count; i++)
        {
            AccountMailObj accountMail = accountMailList[i];
            if (accountMail.active == 1)
            {
                if (accountMail.expiryDate > currentUnixTime)
                {
                    // Each node is created as a child of contentRoot at its position, in list
                    // order.
                    GameObject mailboxNodeObj = Instantiate(mailboxNodePrefab, contentRoot.transform.position,
                        contentRoot.transform.rotation, contentRoot.transform);
                    MailboxNodeController mailboxNode = mailboxNodeObj.GetComponent<MailboxNodeController>();
                    mailboxNode.SetAccountMail(this, accountMail);
                    mailboxNodeControllers.Add(mailboxNode);
                }
            }
        }

        // The empty-mailbox placeholder shows only when no mail passed the filter.
        if (mailboxNodeControllers.Count > 0)
        {
            emptyMailboxNode.SetActive(false);
        }
        else
        {
            emptyMailboxNode.SetActive(true);
        }
    }

    public void DisplayMailboxPanel()
    {
        mailboxPanel.SetActive(true);
    }

    public void CloseMailboxPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideMailboxPanel();
    }

    public void HideMailboxPanel()
    {
        mailboxPanel.SetActive(false);
    }

    /// <summary>
    /// Shows the connecting panel before the request and passes
    /// CheckCollectMailResponseAndDisplayObtainedResult to APIHelper as the callback.
    /// </summary>
    public void CollectMail(AccountMailObj accountMail)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (accountMail != null)
        {
            lobbyController.DisplayConnecting();
            string accountWalletId = AxieSessionHelper.GetAccountWallet().id;
            string accountMailId = accountMail.id;
            APIHelper.CollectMail(accountWalletId, accountMailId, CheckCollectMailResponseAndDisplayObtainedResult);
        }
    }

    public void RemoveMail(AccountMailObj accountMail)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (accountMail != null)
        {
            lobbyController.DisplayConnecting();
            string accountWalletId = AxieSessionHelper.GetAccountWallet().id;
            string accountMailId = accountMail.id;
            APIHelper.RemoveMail(accountWalletId, accountMailId, CheckRemoveMailResponseAndReloadLobby);
        }

    }

    /// <summary>
    /// Reloads the lobby before looking at the response, so the account refreshes whether or not
    /// the collect succeeded. A null response shows nothing further.
    /// </summary>
    public void CheckCollectMailResponseAndDisplayObtainedResult()
    {
        lobbyController.RefreshAccountAndReloadLobby();
        if (APIHelper.instance.collectMailResponse != null)
        {
            // A resultCode of "0" marks success; any other code shows resultMessage in the error
            // panel.
            if (APIHelper.instance.collectMailResponse.resultCode.Equals("0"))
            {
                GenericItemResponseData genericItemResponseData = APIHelper.instance.collectMailResponse.data;

                obtainedController.ResetObtainedList();
                int obtainedMembers = 0;
                if (genericItemResponseData.shardObtained > 0)
                {
                    obtainedController.SetShardObtained(genericItemResponseData.shardObtained);
                    obtainedMembers++;
                }
                if (genericItemResponseData.gemObtained > 0)
                {
                    obtainedController.SetGemObtained(genericItemResponseData.gemObtained);
                    obtainedMembers++;
                }
                // The obtained panel holds at most three entries, and gems and shards take slots
                // first. Items fill the slots left; if they do not all fit, the last slot becomes
                // a count of the rest. With no gems or shards, 3 items all show, while 5 items
                // show 2 plus an additional count of 3. With both gems and shards, 1 item shows,
                // but 2 items become a count of 2.
                List<AccountItemObj> accountItemList = genericItemResponseData.obtainedItems;
                if (accountItemList.Count > 0)
                {
                    int expectedCount = 3 - obtainedMembers;
                    int preferredCount = 2 - obtainedMembers;
                    for (int i = 0; i < accountItemList.Count; i++)
                    {
                        if (i < preferredCount || (accountItemList.Count == expectedCount && i == preferredCount))
                        {
                            // PrimalCore items go to the equipment display with an empty second
                            // argument. Every other type shows with its quantity.
                            ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseById(accountItemList[i].accountItemItemBaseId);
                            if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
                            {
                                obtainedController.SetEquipObtained(itemBase, "");
                            }
                            else
                            {
                                obtainedController.SetItemsObtained(itemBase, accountItemList[i].quantity);
                            }
                        }
                        else
                        {
                            int additionalCount = accountItemList.Count - preferredCount;
                            obtainedController.SetAdditionalObtained(additionalCount);
                            break;
                        }
                    }

                }
                obtainedController.DisplayObtainedPanel();
            }
            else
            {
                lobbyController.DisplayErrorPanel(APIHelper.instance.collectMailResponse.resultMessage, false);
            }
        }
    }

    /// <summary>
    /// As with collect, the lobby reloads first. Only a failed result shows an error; success opens
    /// no panel.
    /// </summary>
    public void CheckRemoveMailResponseAndReloadLobby()
    {
        lobbyController.RefreshAccountAndReloadLobby();
        if (APIHelper.instance.removeMailResponse != null)
        {
            if (!APIHelper.instance.removeMailResponse.resultCode.Equals("0"))
            {
                lobbyController.DisplayErrorPanel(APIHelper.instance.removeMailResponse.resultMessage, false);
            }
        }
    }

}
