/*
 * Shows one primal core as a selectable forge slot. SetPrimal resolves the core's account item and
 * item base to fill the rank border, image, grade and tier, and dims and locks the slot when the
 * item is on sale. SelectPrimal passes the stored core back to the owning PrimalForgeController
 * and marks this slot selected, so SetPrimal must run first for a click to reach the controller.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PrimalForgeNodeController : MonoBehaviour
{
    public PrimalForgeController forgeController;

    public Image primalRankBorder;
    public Image primalImage;
    public GameObject selectedFrame;

    public GameObject primalFrameRoot;
    public TextMeshProUGUI primalGradeText;
    public TextMeshProUGUI primalTierText;
    public CanvasGroup primalGroup;

    //REF
    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;
    public PrimalCoreObj primalCoreRef;

    /// <summary>
    /// When primalCoreRef is null, no field or visual is changed, so the slot keeps whatever it
    /// showed before.
    /// </summary>
    public void SetPrimal(PrimalForgeController forgeController, PrimalCoreObj primalCoreRef)
    {
        if (primalCoreRef != null)
        {
            this.forgeController = forgeController;
            this.primalCoreRef = primalCoreRef;
            accountItemRef = primalCoreRef.accountItemObj;
            itemBaseRef = AxieDatabaseHelper.GetItemBaseById(accountItemRef.accountItemItemBaseId);

            primalRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
            primalImage.sprite = ResourceHelper.LoadPrimalSprite(itemBaseRef.name);

            //Display Grade & Tier
            if (!accountItemRef.IsOnSale())
            {
                // Grade text is written only for grades above zero, and tier text only when
                // GetTier returns a non-empty string; otherwise these labels keep their current
                // text.
                if(primalCoreRef.grade > 0) 
                    primalGradeText.text = "+" + primalCoreRef.grade;
                string tierText = primalCoreRef.GetTier();
                if(!tierText.Equals(""))
                    primalTierText.text = tierText;

                primalFrameRoot.SetActive(true);
                primalImage.gameObject.SetActive(true);
                primalGroup.interactable = true;
                primalGroup.alpha = 1f;
            }
            else
            {
                // An on-sale item shows "ON SALE" in place of its grade and stays visible at 0.8
                // alpha, but its group is not interactable, so it cannot be clicked.
                primalGradeText.text = "ON SALE";
                string tierText = primalCoreRef.GetTier();
                if (!tierText.Equals(""))
                    primalTierText.text = tierText;

                primalFrameRoot.SetActive(true);
                primalImage.gameObject.SetActive(true);
                primalGroup.interactable = false;
                primalGroup.alpha = .8f;
            }
        }
        else
        {
            primalCoreRef = null;
        }
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    /// <summary>
    /// The click sound plays even when no controller is set; the slot marks itself selected only
    /// after it hands the core to the forge controller.
    /// </summary>
    public void SelectPrimal()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (forgeController != null)
        {
            forgeController.SelectPrimal(primalCoreRef);
            SetSelected(true);
        }
    }
}
