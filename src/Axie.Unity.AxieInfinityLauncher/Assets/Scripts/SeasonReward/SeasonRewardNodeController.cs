/*
 * Renders one season reward node. It picks the icon and amount from the quest's reward fields. It
 * then chooses among the locked, claimed, claimable, reached-but-not-next and not-reached states,
 * using the progress and claimed sequence passed in by SeasonRewardController. Clicking the claim
 * button sends the quest back to that controller.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SeasonRewardNodeController : MonoBehaviour
{
    public SeasonRewardController seasonRewardController;
    public Image rewardItemImage;

    public TextMeshProUGUI rewardItemCount;

    public GameObject claimButtonRoot;
    public GameObject lockRoot;
    public GameObject claimedRoot;

    public CanvasGroup rootGroup;

    public QuestBaseObj questRef;

    public ProfileIconBaseObj profileIconBaseRef;
    public ItemBaseObj itemBaseRef;

    public void SetQuest(SeasonRewardController seasonRewardController, QuestBaseObj questRef, int progress, int sequenceClaimed, bool locked)
    {
        this.seasonRewardController = seasonRewardController;

        this.questRef = questRef;

        int required = questRef.required;
        int sequence = questRef.sequence;

        // Reward checks run in order and each one overwrites the last, so a quest with several
        // rewards shows only the last that applies: item beats profile icon, which beats valor,
        // season point, gem and shard.
        if (questRef.rewardShard > 0)
        {
            rewardItemImage.sprite = ResourceHelper.LoadItemSprite(ItemName.Shard.ToString());
            rewardItemCount.text = questRef.rewardShard.ToString();
        }

        if (questRef.rewardGem > 0)
        {
            rewardItemImage.sprite = ResourceHelper.LoadItemSprite(ItemName.Gem.ToString());
            rewardItemCount.text = questRef.rewardGem.ToString();
        }

        if (questRef.rewardSeasonPoint > 0)
        {
            rewardItemImage.sprite = ResourceHelper.LoadItemSprite(ItemName.SeasonPoint.ToString());
            rewardItemCount.text = questRef.rewardSeasonPoint.ToString();
        }

        if (questRef.rewardValor > 0)
        {
            rewardItemImage.sprite = ResourceHelper.LoadItemSprite(ItemName.Valor.ToString());
            rewardItemCount.text = questRef.rewardValor.ToString();
        }

        // If Profile Icon
        if (questRef.rewardProfileIconId != null && !questRef.rewardProfileIconId.Equals(""))
        {
            // Sprite and label are set only when the icon exists in the database, and the label
            // "Icon" replaces the amount.
            string profileIconIdRef = questRef.rewardProfileIconId;
            profileIconBaseRef = AxieDatabaseHelper.GetProfileIconById(profileIconIdRef);

            if (profileIconBaseRef != null)
            {
                rewardItemImage.sprite = ResourceHelper.LoadProfileIconSprite(profileIconIdRef);
                rewardItemCount.text = "Icon";
            }
        }

        // If Item
        if (questRef.rewardItemName != null && !questRef.rewardItemName.Equals(""))
        {
            string itemNameRef = questRef.rewardItemName;
            itemBaseRef = AxieDatabaseHelper.GetItemBaseByName(itemNameRef);

            if (itemBaseRef != null)
            {
                rewardItemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
                rewardItemCount.text = questRef.rewardItemQuantity.ToString();
            }
        }

        // Locked is passed for premium rewards without a paid pass and takes precedence over every
        // claim state.
        if (locked)
        {
            lockRoot.SetActive(true);
            claimedRoot.SetActive(false);
            claimButtonRoot.SetActive(false);

            rootGroup.alpha = 0.5f;
            rootGroup.interactable = false;



            return;
        }

        // Claims go strictly by sequence, so only the quest right after the last claimed one gets
        // a button. Example: with claimed sequence 3 and the requirement met, sequence 4 shows the
        // button, while sequence 5 shows none but stays fully visible and interactable.
        int nextSequence = sequenceClaimed + 1;

        // Already claimed: the claimed mark is shown at full opacity.
        if(sequenceClaimed >= sequence)
        {
            lockRoot.SetActive(false);
            claimedRoot.SetActive(true);
            claimButtonRoot.SetActive(false);

            rootGroup.alpha = 1.0f;
            rootGroup.interactable = true;
            return;
        }
        else
        {
            claimedRoot.SetActive(false);

            if (progress >= required)
            {
                if(nextSequence == sequence)
                {
                    lockRoot.SetActive(false);
                    claimedRoot.SetActive(false);
                    claimButtonRoot.SetActive(true);

                    rootGroup.alpha = 1.0f;
                    rootGroup.interactable = true;
                    return;
                }
                else
                {
                    lockRoot.SetActive(false);
                    claimedRoot.SetActive(false);
                    claimButtonRoot.SetActive(false);

                    rootGroup.alpha = 1.0f;
                    rootGroup.interactable = true;
                    return;
                }
            }
            else
            {
                // Requirement not reached: the node is dimmed and non-interactable.
                lockRoot.SetActive(false);
                claimedRoot.SetActive(false);
                claimButtonRoot.SetActive(false);

                rootGroup.alpha = 0.5f;
                rootGroup.interactable = false;
                return;
            }
        }
    }

    public void ClaimQuest()
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());
        // Does nothing beyond the sound if SetQuest has not yet assigned a controller.
        if(seasonRewardController != null)
        {
            seasonRewardController.ClaimQuest(questRef);
        }
    }
}
