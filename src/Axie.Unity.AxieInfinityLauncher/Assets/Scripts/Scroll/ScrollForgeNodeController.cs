/*
 * Drives one tile in the scroll forge list. A tile is filled either from an owned account item
 * through SetScroll or from a craftable item base through SetCraftScroll, and the type string
 * records which one was used. On click, the tile plays a sound, passes the matching object to the
 * forge controller's SelectScroll and shows its selected frame. Owned items that are on sale are
 * dimmed and made non-interactable so they cannot be picked.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using TMPro;

public class ScrollForgeNodeController : MonoBehaviour
{
    public ScrollForgeController forgeController;

    /// <summary>
    /// Holds "Scroll" or "Craft", set by the two setup methods; SelectScroll compares against these
    /// exact strings, so any other value makes a click do nothing beyond the sound.
    /// </summary>
    public string type;

    public Image scrollRankBorder;
    public Image scrollImage;
    
    public GameObject selectedFrame;
    public GameObject scrollFrameRoot;

    public CanvasGroup scrollGroup;


    public TextMeshProUGUI saleText;
    public TextMeshProUGUI partNameText;

    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;

    public void SetScroll(ScrollForgeController forgeController, AccountItemObj accountItemObj)
    {
        this.forgeController = forgeController;
        accountItemRef = accountItemObj;

        itemBaseRef = AxieDatabaseHelper.GetItemBaseById(accountItemRef.accountItemItemBaseId);

        // The part name comes from the item's metadata entry named after ItemMetadataName.Part,
        // and that entry's value is the key used to look up the part base.
        PartBase partBaseRef = AxieDatabaseHelper.GetPartBase(accountItemRef.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString()).value);
        partNameText.text = partBaseRef.partName;

        scrollRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
        scrollImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);

        scrollFrameRoot.SetActive(true);
        scrollImage.gameObject.SetActive(true);

        type = "Scroll";

        // Add extra information to indicate that it is on sale.
        // If on sale; disable.
        // Else enable.

        if(!accountItemRef.IsOnSale())
        {
            saleText.gameObject.SetActive(false);

            scrollGroup.alpha = 1.0f;
            scrollGroup.interactable = true;
        }
        else
        {
            saleText.gameObject.SetActive(true);

            // Slightly faded and non-interactable so an item listed for sale cannot be selected
            // from this tile.
            scrollGroup.alpha = 0.8f;
            scrollGroup.interactable = false;
        }
    }

    /// <summary>
    /// The craft variant only sets the sprite; rank border, part name, sale text and canvas group
    /// keep whatever state the tile already had.
    /// </summary>
    public void SetCraftScroll(ScrollForgeController forgeController, ItemBaseObj itemBaseObj)
    {
        this.forgeController = forgeController;
        itemBaseRef = itemBaseObj;

        scrollImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);

        type = "Craft";
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void SelectScroll()
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());

        if (forgeController != null)
        {
            // Owned tiles pass the account item and craft tiles pass the item base, so the forge
            // controller receives a different argument type depending on how the tile was set up.
            if (type.Equals("Scroll"))
            {
                forgeController.SelectScroll(accountItemRef);
                // Only turns this tile's frame on; nothing here clears it, so hiding the frame is
                // left to callers of SetSelected(false).
                SetSelected(true);
            }
            else if (type.Equals("Craft"))
            {
                forgeController.SelectScroll(itemBaseRef);
                SetSelected(true);
            }
        }
    }
}
