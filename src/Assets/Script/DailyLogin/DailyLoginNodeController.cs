/*
 * Fills one daily login reward cell from a quest. The label comes from the required days, and the
 * icon and quantity from either a shard reward or a named item. It then sets one of three states:
 * claimed, claimable or locked. Only the sequence right after the last claimed one, with the
 * streak meeting its requirement, gets the focus highlight and an interactable button. A click
 * forwards the quest to the owning DailyLoginController.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine.UI;

public class DailyLoginNodeController : MonoBehaviour
{
    public DailyLoginController dailyLoginController;
    public Image itemImage;
    public TextMeshProUGUI dailyLoginText;
    public TextMeshProUGUI rewardQuantity;
    public GameObject focusRoot;
    public GameObject claimedRoot;
    public Button rootButton;
    public QuestBaseObj questRef;
    public ItemBaseObj itemBaseRef;

    public void SetQuest(DailyLoginController dailyLoginController, QuestBaseObj questRef, int sequenceClaimed, int dailyLoginStreak)
    {
        this.dailyLoginController = dailyLoginController;
        this.questRef = questRef;

        int required = questRef.required;
        int sequence = questRef.sequence;

        dailyLoginText.text = "Day " + required.ToString();

        // Shard rewards take priority. The item reward is used only when rewardShard is zero or
        // less and a non-empty item name is set. If the item is not found in the database, the
        // icon and quantity keep their prefab values.
        if (questRef.rewardShard > 0)
        {
            itemImage.sprite = ResourceHelper.LoadItemSprite("Shard");
            rewardQuantity.text = questRef.rewardShard.ToString();
        }
        else if (questRef.rewardItemName != null && !questRef.rewardItemName.Equals(""))
        {
            string itemName = questRef.rewardItemName;

            itemBaseRef = AxieDatabaseHelper.GetItemBaseByName(itemName);
            if (itemBaseRef != null)
            {
                itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
                rewardQuantity.text = questRef.rewardItemQuantity.ToString();
            }
        }

        int sequenceClaimedPlusOne = sequenceClaimed + 1;
        // Example with sequenceClaimed 2: sequences 1 and 2 show claimed. Sequence 3 becomes
        // claimable once the streak reaches its required days. Sequence 4 stays locked even if its
        // requirement is met, because claims go strictly in order.
        if (sequenceClaimed >= sequence)
        {
            focusRoot.SetActive(false);
            claimedRoot.SetActive(true);
            rootButton.interactable = false;
        }
        else
        {
            claimedRoot.SetActive(false);

            if (dailyLoginStreak >= required)
            {
                if (sequenceClaimedPlusOne == sequence)
                {
                    focusRoot.SetActive(true);
                    rootButton.interactable = true;
                }
                else
                {
                    focusRoot.SetActive(false);
                    rootButton.interactable = false;
                }
            }
            else
            {
                focusRoot.SetActive(false);
                rootButton.interactable = false;
            }
        }
    }

    #region Mono Behaviour

    public void ClaimQuest()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // Guards against a click before SetQuest has assigned the controller.
        if (dailyLoginController != null)
        {
            dailyLoginController.ClaimQuest(questRef);
        }
    }

    #endregion
}
