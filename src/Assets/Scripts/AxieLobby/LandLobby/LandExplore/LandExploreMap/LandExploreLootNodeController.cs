/*
 * Shows one entry of the running loot total on the explore map. SetLoot binds an ExploreLootObj
 * and picks its sprite and quantity label. AddLoot raises that same object's quantity and redraws
 * the label. Because the quantity is changed on the bound object itself, any list holding that
 * object sees the new total too.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LandExploreLootNodeController : MonoBehaviour
{
    public LandExploreMapController landExploreMapController;
    public Image lootImage;
    public TextMeshProUGUI lootQuantityText;
    public ExploreLootObj exploreLootRef;

    public void SetLoot(LandExploreMapController landExploreMapController, ExploreLootObj exploreLootRef)
    {
        this.landExploreMapController = landExploreMapController;
        this.exploreLootRef = exploreLootRef;
        string itemName = exploreLootRef.itemName;
        // Shard amounts are shown in whole thousands using integer division, so 2500 becomes "2K"
        // and 999 becomes "0K".
        if (itemName.Equals("Shard"))
        {
            lootImage.sprite = ResourceHelper.LoadItemSprite(itemName);
            int quantity = exploreLootRef.quantity / 1000;
            lootQuantityText.text = quantity.ToString() + "K";
        }
        else if (itemName.Equals("Gem") || itemName.Equals("AXP"))
        {
            lootImage.sprite = ResourceHelper.LoadItemSprite(itemName);
            lootQuantityText.text = exploreLootRef.quantity.ToString();
        }
        else
        {
            ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseByName(itemName);
            lootImage.sprite = ResourceHelper.LoadItemSprite(itemBase.imageUrl);
            lootQuantityText.text = "x" + exploreLootRef.quantity.ToString();
        }
    }

    /// <summary>
    /// Only the label is redrawn here and the sprite set by SetLoot stays, so SetLoot must have run
    /// first to bind exploreLootRef.
    /// </summary>
    public void AddLoot(int quantity)
    {
        string itemName = exploreLootRef.itemName;
        exploreLootRef.quantity += quantity;
        if (itemName.Equals("Shard"))
        {
            int quantityValue = exploreLootRef.quantity / 1000;
            lootQuantityText.text = quantityValue.ToString() + "K";
        }
        else if (itemName.Equals("Gem") || itemName.Equals("AXP"))
        {
            lootQuantityText.text = exploreLootRef.quantity.ToString();
        }
        else
        {
            lootQuantityText.text = "x" + exploreLootRef.quantity.ToString();
        }
    }
}
