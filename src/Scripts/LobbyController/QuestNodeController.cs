/*
 * Fills one quest row from a QuestBaseObj and a progress value. It sets the quest art and text, a
 * reward entry for each reward the quest grants, and a progress bar that shows a claim button once
 * progress reaches the requirement. The claim button hands the stored quest back to
 * QuestController.ClaimQuest.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestNodeController : MonoBehaviour
{
    public QuestController questController;

    public Sprite claimableFrame;
    public Sprite unclaimableFrame;
    public Image rootImage;

    public Image questImage;
    public TextMeshProUGUI questTitleText;
    public TextMeshProUGUI questDescText;

    //REWARDS
    public GameObject rewardShardRoot;
    public Image rewardShardImage;
    public TextMeshProUGUI rewardShardCount;
    public GameObject rewardGemRoot;
    public Image rewardGemImage;
    public TextMeshProUGUI rewardGemCount;
    public GameObject rewardSeasonPointRoot;
    public Image rewardSeasonPointImage;
    public TextMeshProUGUI rewardSeasonPointCount;
    public GameObject rewardValorRoot;
    public Image rewardValorImage;
    public TextMeshProUGUI rewardValorCount;
    public GameObject rewardProfileIconRoot;
    public Image rewardProfileIconImage;
    public GameObject rewardItemRoot;
    public Image rewardItemImage;
    public TextMeshProUGUI rewardItemCount;

    //PROGRESS BAR
    public Slider progressSlider;
    public TextMeshProUGUI progressText;

    //QUEST BUTTONS
    public GameObject claimButtonRoot;

    public GameObject progressRoot;

    //REF
    public QuestBaseObj questRef;
    public ItemBaseObj itemBaseRef;
    public ProfileIconBaseObj profileIconBaseRef;

    public void SetQuest(QuestController questController, QuestBaseObj questRef, int progress)
    {
        // These references are what ClaimQuest later sends back to the controller.
        this.questController = questController;
        this.questRef = questRef;

        string questType = questRef.type;
        int questRequired = questRef.required;

        questImage.sprite = ResourceHelper.LoadQuestsSprite(questType);
        questTitleText.text = questRef.title;
        questDescText.text = questRef.description;

        //Quest Rewards
        if (questRef.rewardShard > 0)
        {
            //Load Sprite
            rewardShardImage.sprite = ResourceHelper.LoadItemSprite("Shard");
            // Reward roots are only activated here, never deactivated; QuestController builds each
            // row from a new prefab instance, so the roots start in the prefab's state.
            rewardShardCount.text = questRef.rewardShard.ToString();
            rewardShardRoot.SetActive(true);
        }

        if (questRef.rewardGem > 0)
        {
            //Load Sprite
            rewardGemImage.sprite = ResourceHelper.LoadItemSprite("Gem");
            rewardGemCount.text = questRef.rewardGem.ToString();
            rewardGemRoot.SetActive(true);
        }

        if (questRef.rewardSeasonPoint > 0)
        {
            //Load Sprite
            rewardSeasonPointImage.sprite = ResourceHelper.LoadItemSprite("SeasonPoint");
            rewardSeasonPointCount.text = questRef.rewardSeasonPoint.ToString();
            rewardSeasonPointRoot.SetActive(true);
        }
        
        if (questRef.rewardValor > 0)
        {
            //Load Sprite
            rewardValorImage.sprite = ResourceHelper.LoadItemSprite("Valor");
            rewardValorCount.text = questRef.rewardValor.ToString();
            rewardValorRoot.SetActive(true);
        }
        
        // A profile icon reward shows only when its id is non-empty and the database finds the
        // icon; an unknown id leaves the entry hidden.
        if (questRef.rewardProfileIconId != null && !questRef.rewardProfileIconId.Equals(""))
        {
            string profileIconId = questRef.rewardProfileIconId;
            //Load Sprite
            profileIconBaseRef = AxieDatabaseHelper.GetProfileIconById(profileIconId);

            if (profileIconBaseRef != null)
            {
                rewardProfileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(profileIconId);
                rewardProfileIconRoot.SetActive(true);
            }
        }

        // The item reward is looked up by name and drawn from the item base's imageUrl, with the
        // quest's own quantity as the count.
        if (questRef.rewardItemName != null && !questRef.rewardItemName.Equals(""))
        {
            string itemBaseName = questRef.rewardItemName;
            //Load Sprite
            itemBaseRef = AxieDatabaseHelper.GetItemBaseByName(itemBaseName);
            if (itemBaseRef != null)
            {
                rewardItemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
                rewardItemCount.text = questRef.rewardItemQuantity.ToString();
                rewardItemRoot.SetActive(true);
            }
        }

        //Quest Progress
        if (progress >= questRequired)
        {
            // A completed quest shows a full bar with the required amount on both sides, so
            // progress above the requirement is capped on screen. Example: progress 15 with
            // required 10 shows 10/10 and the claim button.
            rootImage.sprite = claimableFrame;

            progressSlider.minValue = 0;
            progressSlider.maxValue = questRequired;
            progressSlider.value = questRequired;
            progressText.text = questRequired.ToString() + "/" + questRequired.ToString();
            claimButtonRoot.SetActive(true);

            progressRoot.SetActive(true);
        }
        else
        {
            // An incomplete quest shows its raw progress, for example 4/10, and hides the claim
            // button.
            rootImage.sprite = unclaimableFrame;

            progressSlider.minValue = 0;
            progressSlider.maxValue = questRequired;
            progressSlider.value = progress;
            progressText.text = progress.ToString() + "/" + questRequired.ToString();
            claimButtonRoot.SetActive(false);
            progressRoot.SetActive(true);
        }
    }

    //QUEST BUTTONS
    public void ClaimQuest()
    {
        // The click sound plays first; the claim reaches the controller only if SetQuest has set
        // it.
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (questController != null)
        {
            questController.ClaimQuest(questRef);
        }
    }
}
