/*
 * Binds one inventory slot's UI to an account item. SetItem looks up the item's base record, fills
 * the rank border, image and count label, and disables interaction while the item is on sale.
 * SelectItem plays a click sound, passes the item to the owning controller and shows the selection
 * frame. SetItem should run before SelectItem, since it supplies the controller and item
 * references that SelectItem passes on.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryNodeController : MonoBehaviour
{
    public InventoryController inventoryController;

    public Image itemRankBorder;
    public Image itemImage;
    public TextMeshProUGUI itemCount;
    public GameObject selectedFrame;
    public GameObject itemSlot;
    public CanvasGroup itemGroup;

    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;

    public void SetItem(InventoryController inventoryController, AccountItemObj accountItemRef)
    {
        this.inventoryController = inventoryController;
        this.accountItemRef = accountItemRef;
        this.itemBaseRef = AxieDatabaseHelper.GetItemBaseById(accountItemRef.accountItemItemBaseId);

        this.itemRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(this.itemBaseRef.rank);
        this.itemImage.sprite = ResourceHelper.LoadItemSprite(this.itemBaseRef.imageUrl);

        // On-sale items show a label and dim to 0.8 alpha, and with raycasts blocked off, clicks
        // no longer reach this slot.
        if (accountItemRef.IsOnSale())
        {
            this.itemCount.text = "ON SALE";
            this.itemGroup.interactable = false;
            this.itemGroup.alpha = 0.8f;
            this.itemGroup.blocksRaycasts = false;
        }
        else
        {
            // Primal cores show their grade text instead of a quantity, and a grade factor of zero
            // or less leaves the label empty.
            if (itemBaseRef.type.Equals(ItemBaseType.PrimalCore.ToString()))
            {
                var grade = accountItemRef.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
                if (grade.factor > 0)
                {
                    this.itemCount.text = grade.value;
                }
                else
                {
                    this.itemCount.text = "";
                }
            }
            else
            {
                this.itemCount.text = accountItemRef.quantity.ToString();
            }
            this.itemGroup.interactable = true;
            this.itemGroup.alpha = 1.0f;
            this.itemGroup.blocksRaycasts = true;
        }

        this.itemSlot.SetActive(true);
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void SelectItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // Without a controller from SetItem, only the sound plays and the frame stays hidden.
        if (this.inventoryController != null)
        {
            this.inventoryController.SelectItem(this.accountItemRef, this.itemBaseRef);
            SetSelected(true);
        }
    }
}
