/*
 * A forge list node that works in one of two modes, recorded in the `type` string. SetMeta sets
 * "Meta" and shows an owned meta item with its rank border and sale state. SetCraftMeta sets
 * "Craft" and shows a craftable meta base with only its image. SelectMeta reads the mode and calls
 * the matching ForgeController.SelectMeta overload, passing either the MetaObj or the MetaBaseObj.
 * One of the two setters must run before SelectMeta, so that forgeController and type are set.
 */
using DarkTonic.MasterAudio;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MetaForgeNodeController : MonoBehaviour
{
    public ForgeController forgeController;
    public string type;

    public Image metaRankBorder;
    public Image metaImage;
    public GameObject selectedFrame;
    public GameObject metaFrameRoot;

    public CanvasGroup metaGroup;
    public TextMeshProUGUI saleText;

    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;
    public MetaBaseObj metaBaseObj;
    public MetaObj metaObj;


    public void SetMeta(ForgeController forgeController, MetaObj metaObj)
    {
        this.forgeController = forgeController;
        this.metaObj = metaObj;
        this.accountItemRef = metaObj.accountItemObj;
        itemBaseRef = AxieDatabaseHelper.GetItemBaseById(accountItemRef.accountItemItemBaseId);

        metaRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);

        // The image comes from the meta base name, not from the item base image URL.
        metaImage.sprite = ResourceHelper.LoadMetaSprite(metaObj.metaBaseObj.name);
        
        metaFrameRoot.SetActive(true);
        this.metaImage.gameObject.SetActive(true);

        this.type = "Meta";
        // Unlike the sell node, sale state here changes only alpha and interactable, plus the sale
        // text. blocksRaycasts is left as it is.
        if (!accountItemRef.IsOnSale())
        {
            this.saleText.gameObject.SetActive(false);

            this.metaGroup.alpha = 1;
            this.metaGroup.interactable = true;
        }
        else
        {
            this.saleText.gameObject.SetActive(true);

            this.metaGroup.alpha = 0.8f;
            this.metaGroup.interactable = false;
        }
        
    }

    /// <summary>
    /// Craft mode sets only the image and the mode. The rank border, frame root, sale text and
    /// group keep whatever state they already had.
    /// </summary>
    public void SetCraftMeta(ForgeController forgeController, MetaBaseObj metaBaseObj)
    {
        this.forgeController = forgeController;
        this.metaBaseObj = metaBaseObj;

        this.metaImage.sprite = ResourceHelper.LoadMetaSprite(metaBaseObj.name);

        this.type = "Craft";
    }
    

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void SelectMeta()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if(forgeController != null)
        {
            // These literals must match the strings written by SetCraftMeta and SetMeta. If type
            // holds any other value, the click only plays the sound.
            if (type.Equals("Craft"))
            {
                forgeController.SelectMeta(metaBaseObj);
                SetSelected(true);
            }
            else if (type.Equals("Meta"))
            {
                forgeController.SelectMeta(metaObj);
                SetSelected(true);
            }
        }        
    }
}
