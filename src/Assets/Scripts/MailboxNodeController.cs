/*
 * Fills one mailbox entry from an AccountMailObj and forwards its claim and remove buttons to the
 * MailboxController that created it. Uncollected mail shows its expiry and rewards, and offers
 * claim only while active and unexpired. Collected mail hides expiry and rewards, and offers
 * remove only when active.
 */
using DarkTonic.MasterAudio;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MailboxNodeController : MonoBehaviour
{
    public MailboxController mailboxController;
    public Image mailImage;
    public Sprite defaultMailSprite;
    public TextMeshProUGUI subjectText;
    public TextMeshProUGUI bodyText;
    public TextMeshProUGUI expiryText;

    public GameObject expiryRoot;
    public GameObject rewardGemRoot;
    public GameObject rewardShardRoot;
    public GameObject rewardItemRoot;
    public Image rewardItemImage;
    public TextMeshProUGUI rewardGemAmountText;
    public TextMeshProUGUI rewardShardAmountText;
    public TextMeshProUGUI rewardItemAmountText;
    public GameObject claimButtonRoot;
    public GameObject removeButtonRoot;
    /// <summary>
    /// The mail this node shows, passed back unchanged on claim or remove.
    /// </summary>
    public AccountMailObj accountMailRef;

    public void SetAccountMail(MailboxController mailboxController, AccountMailObj accountMailObj)
    {
        this.mailboxController = mailboxController;
        accountMailRef = accountMailObj;

        mailImage.sprite = defaultMailSprite;
        subjectText.text = accountMailRef.subject;
        bodyText.text = accountMailRef.body;

        // Expiry is tested against the Unix timestamp, while the countdown text is built from the
        // difference of two DateTime values.
        long currentUnixTime = DateUtil.GetCurrentUnixTimestamp();
        DateTime currentDate = DateTime.Now;
        DateTime expiryDate = DateUtil.UnixTimeStampToDateTime(accountMailRef.expiryDate);

        if (accountMailRef.collected == 0)
        {

            // An expiry equal to the current second counts as expired, matching the filter in
            // MailboxController.
            if (accountMailRef.expiryDate > currentUnixTime)
            {
                // Inactive mail is shown as "Expired", with neither claim nor remove.
                if(accountMailObj.active == 1)
                {
                    string expiryDuration = DateUtil.GetDuration(expiryDate - currentDate);
                    string expiryString = "Expires in " + expiryDuration;
                    expiryText.text = expiryString;
                    claimButtonRoot.SetActive(true);
                    removeButtonRoot.SetActive(false);
                }
                else
                {
                    claimButtonRoot.SetActive(false);
                    removeButtonRoot.SetActive(false);
                    expiryText.text = "Expired";
                }

            }
            else
            {
                claimButtonRoot.SetActive(false);
                removeButtonRoot.SetActive(false);
                expiryText.text = "Expired";
            }
            expiryRoot.SetActive(true);

            // Each reward row shows only when its amount is above zero.
            if (accountMailRef.rewardGem > 0)
            {
                rewardGemAmountText.text = accountMailRef.rewardGem.ToString();
                rewardGemRoot.SetActive(true);
            }
            else
            {
                rewardGemRoot.SetActive(false);
            }

            if (accountMailRef.rewardShard > 0)
            {
                rewardShardAmountText.text = accountMailRef.rewardShard.ToString();
                rewardShardRoot.SetActive(true);
            }
            else
            {
                rewardShardRoot.SetActive(false);
            }

            // The reward item is looked up by name to get its sprite. A null or empty name hides
            // the row.
            if (accountMailRef.rewardItemName != null && accountMailRef.rewardItemName != "")
            {
                ItemBaseObj itemMaterialBase = AxieDatabaseHelper.GetItemBaseByName(accountMailRef.rewardItemName);
                if (itemMaterialBase != null)
                {
                    rewardItemImage.sprite = ResourceHelper.LoadItemSprite(itemMaterialBase.imageUrl);
                    rewardItemAmountText.text = accountMailRef.rewardItemQuantity.ToString();
                    rewardItemRoot.SetActive(true);
                }
            }
            else
            {
                rewardItemRoot.SetActive(false);
            }

        }
        else
        {
            // Collected mail has no claim, expiry or reward rows; remove appears only while the
            // mail is active.
            expiryRoot.SetActive(false);
            claimButtonRoot.SetActive(false);
            if (accountMailRef.active == 1)
            {
                removeButtonRoot.SetActive(true);
            }
            else
            {
                removeButtonRoot.SetActive(false);
            }
            rewardItemRoot.SetActive(false);
            rewardGemRoot.SetActive(false);
            rewardShardRoot.SetActive(false);
        }

    }

    /// <summary>
    /// When mailboxController is null, only the click sound plays.
    /// </summary>
    public void CollectMail()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (mailboxController != null)
        {
            mailboxController.CollectMail(accountMailRef);
        }
    }

    public void RemoveMail()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (mailboxController != null)
        {
            mailboxController.RemoveMail(accountMailRef);
        }
    }

    
}
