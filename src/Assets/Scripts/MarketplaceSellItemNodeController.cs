/*
 * Builds one slot in the marketplace sell list. SetItem looks up the item's base definition by id,
 * sets the rank border and icon, and then picks the label and interactivity from the item's sale
 * state and type. SelectItem passes the stored account item and base item to the sell controller,
 * then turns on this node's selected frame. SetItem must run first, because SelectItem relies on
 * the references that SetItem stores.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MarketplaceSellItemNodeController : MonoBehaviour
{
    public MarketplaceSellController marketplaceSellController;
    public Image itemRankBorder;
    public Image itemImage;
    public TextMeshProUGUI itemCount;
    public GameObject selectedFrame;
    public GameObject itemSlot;
    public CanvasGroup itemGroup;

    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;

    public void SetItem(MarketplaceSellController marketplaceSellController, AccountItemObj accountItemRef)
    {
        this.marketplaceSellController = marketplaceSellController;
        this.accountItemRef = accountItemRef;
        // Every step below depends on this base lookup: the rank sprite, the image URL and the
        // type branch.
        itemBaseRef = AxieDatabaseHelper.GetItemBaseById(accountItemRef.accountItemItemBaseId);

        itemRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
        itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);

        // An on-sale item shows a fixed label and is dimmed. Its group stops taking input and
        // raycasts, so clicks on the slot cannot reach SelectItem.
        if(accountItemRef.IsOnSale())
        {
            itemCount.text = "ON SALE";

            this.itemGroup.interactable = false;
            this.itemGroup.alpha = 0.8f;
            this.itemGroup.blocksRaycasts = false;
        }
        else
        {
            // The label depends on the type. Primal cores show the Grade metadata value, or a
            // blank if its factor is zero or less. Morph scrolls show the name of the part from
            // the Part metadata. Every other item shows its quantity.
            if(itemBaseRef.type.Equals(ItemBaseType.PrimalCore.ToString()))
            {
                AccountItemMetadataObj grade = accountItemRef.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
                if(grade.factor > 0)
                {
                    itemCount.text = grade.value;
                }
                else
                {
                    itemCount.text = "";
                }
            }
            else if(itemBaseRef.type.Equals(ItemBaseType.MorphScroll.ToString()))
            {
                PartBase part = AxieDatabaseHelper.GetPartBase(accountItemRef.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString()).value);
                itemCount.text = part.partName;
            }
            else
            {
                itemCount.text = accountItemRef.quantity.ToString();
            }

            // Both branches write all three group settings, so if SetItem runs again on the same
            // node, a slot that was shown as on sale does not stay dimmed.
            this.itemGroup.interactable = true;
            this.itemGroup.alpha = 1;
            this.itemGroup.blocksRaycasts = true;
        }
        

        itemSlot.SetActive(true);
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void SelectItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // forgeController stays null until SetItem has run, so this guard ignores clicks that come
        // before that.
        if(marketplaceSellController != null)
        {
            marketplaceSellController.SelectItem(this.accountItemRef, this.itemBaseRef);
            // This only turns this node's own frame on. Nothing in this class turns other nodes'
            // frames off.
            SetSelected(true);
        }
    }
}
