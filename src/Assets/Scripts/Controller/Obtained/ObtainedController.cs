/*
 * Fills a shared popup with rows of obtained rewards. ResetObtainedList clears the rows and sets
 * the cursor obtainedCount back to zero. Each Set…Obtained method then turns its reward into an
 * icon and a text and passes them to SetObtained, which fills the next node. obtainedNodes,
 * obtainedIcons and obtainedTexts are read at the same cursor, so their entries must line up one
 * to one. Rewards beyond the last node only update the "+N MORE" label. The marketplace methods
 * and SetObtainedList reset the list themselves; the other adders append to whatever is already
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The "obtained" popup shared by the screens: a title and a row of obtained rewards (an icon and a text each),
// "+N MORE" when they do not fit, and a shine for a crafted or upgraded item.
public class ObtainedController : MonoBehaviour
{
    public GameObject obtainedPanel;
    public TextMeshProUGUI titleText;
    public GameObject shineEffect;
    public List<GameObject> obtainedNodes;
    public List<Image> obtainedIcons;
    public List<TextMeshProUGUI> obtainedTexts;
    public GameObject additionalRoot;
    public TextMeshProUGUI additionalText;
    /// <summary>
    /// The number of rewards added since the last reset, shown or not. It is the index of the next
    /// node to fill.
    /// </summary>
    public int obtainedCount;

    public void ResetObtainedList()
    {
        // Without this the next reward would land after the previous popup's rows, or go straight
        // into the "+N MORE" count.
        obtainedCount = 0;
        foreach (GameObject node in obtainedNodes)
        {
            node.SetActive(false);
        }
        foreach (TextMeshProUGUI text in obtainedTexts)
        {
            text.text = "";
        }
        additionalRoot.SetActive(false);
        shineEffect.SetActive(false);
        // The title goes back to the default, so a SetTitle from an earlier popup does not carry
        // over.
        titleText.text = "OBTAINED";
    }

    public void SetTitle(string title)
    {
        titleText.text = title;
    }

    public void ActivateShine()
    {
        shineEffect.SetActive(true);
    }

    void SetObtained(Sprite icon, string text)
    {
        // A worked case with 4 nodes: the fifth reward comes in with obtainedCount 4 and shows "+1
        // MORE", and the sixth shows "+2 MORE".
        if (obtainedCount >= obtainedNodes.Count)
        {
            SetAdditionalObtained(obtainedCount - obtainedNodes.Count + 1);
        }
        else
        {
            obtainedIcons[obtainedCount].sprite = icon;
            obtainedTexts[obtainedCount].text = text;
            obtainedNodes[obtainedCount].SetActive(true);
        }
        // The count goes up on both paths, so it keeps counting the hidden rewards that feed the
        // label.
        obtainedCount++;
    }

    public void SetAdditionalObtained(int additionalCount)
    {
        // This overwrites the label rather than adding to it, so the caller passes the total of
        // hidden rewards.
        additionalText.text = "+" + additionalCount.ToString() + " MORE";
        additionalRoot.SetActive(true);
    }

    public void SetShardObtained(int amount)
    {
        SetObtained(ResourceHelper.LoadItemSprite("Shard"), amount.ToString() + " Shards");
    }

    public void SetGemObtained(int amount)
    {
        SetObtained(ResourceHelper.LoadItemSprite("Gem"), amount.ToString() + " Rainbow Gems");
    }

    public void SetDojoPointObtained(int amount)
    {
        SetObtained(ResourceHelper.LoadItemSprite("DojoPoint"), amount.ToString() + " Dojo Points");
    }

    public void SetHonorCoreObtained(int amount)
    {
        SetObtained(ResourceHelper.LoadItemSprite("HonorCore"), amount.ToString() + " Honor Cores");
    }

    public void SetItemsObtained(ItemBaseObj itemBase, int quantity)
    {
        SetObtained(ResourceHelper.LoadItemSprite(itemBase.imageUrl), quantity.ToString() + " " + itemBase.name);
    }

    // an item with a detail (the part of a morph scroll)
    public void SetItemsObtained(ItemBaseObj itemBase, string detail)
    {
        SetObtained(ResourceHelper.LoadItemSprite(itemBase.imageUrl), itemBase.name + " " + detail);
    }

    // an equipment (primal core, meta) with its grade, if any
    public void SetEquipObtained(ItemBaseObj itemBase, string grade = "")
    {
        // With a blank grade only the name is shown; with grade "2" the text is the name followed
        // by " +2".
        SetObtained(ResourceHelper.LoadItemSprite(itemBase.imageUrl), StringUtil.IsNotBlank(grade) ? itemBase.name + " +" + grade : itemBase.name);
    }

    public void SetAxieLevelObtained(Axie axie, string text)
    {
        SetObtained(axie.imageSprite, text);
    }

    // the marketplace's callers show the bid or listing alone (no reset before)
    public void SetMarketplaceItemBid(MarketplaceItemObj marketplaceItem, int price)
    {
        // Clearing first leaves the bid as the only row, whatever the popup held before.
        ResetObtainedList();
        SetObtained(ResourceHelper.LoadItemSprite(marketplaceItem.AccountItem.ItemBase.imageUrl), marketplaceItem.AccountItem.ItemBase.name + " bid " + price.ToString() + " Rainbow Gems");
    }

    public void SetMarketplaceItemSale(MarketplaceItemObj marketplaceItem)
    {
        ResetObtainedList();
        SetObtained(ResourceHelper.LoadItemSprite(marketplaceItem.AccountItem.ItemBase.imageUrl), marketplaceItem.AccountItem.ItemBase.name + " for " + marketplaceItem.price.ToString() + " Rainbow Gems");
    }

    // everything a server answer hands out (in place of what the popup showed before); primal cores show as equipment
    public void SetObtainedList(GenericItemResponseData data)
    {
        // The amounts are each added only when above zero, so a zero or negative amount makes no
        // row. Rows follow the order of the checks below.
        ResetObtainedList();
        if (data.shardObtained > 0)
            SetShardObtained(data.shardObtained);
        if (data.gemObtained > 0)
            SetGemObtained(data.gemObtained);
        if (data.dojoPointsObtained > 0)
            SetDojoPointObtained(data.dojoPointsObtained);
        if (data.energyObtained > 0)
            SetObtained(ResourceHelper.LoadItemSprite("Energy"), data.energyObtained.ToString() + " Energy");
        if (data.seasonPointsObtained > 0)
            SetObtained(ResourceHelper.LoadItemSprite("SeasonPoint"), data.seasonPointsObtained.ToString() + " Season Points");
        if (data.valorObtained > 0)
            SetObtained(ResourceHelper.LoadItemSprite("Valor"), data.valorObtained.ToString() + " Valor");
        // Each profile icon id becomes one row, named after its base's name followed by " Icon".
        if (data.profileIconsObtained != null)
            foreach (string profileIconId in data.profileIconsObtained)
                SetObtained(ResourceHelper.LoadProfileIconSprite(profileIconId), AxieDatabaseHelper.GetProfileIconById(profileIconId).name + " Icon");
        if (data.obtainedItems != null)
        {
            foreach (AccountItemObj accountItem in data.obtainedItems)
            {
                ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseById(accountItem.accountItemItemBaseId);
                // The type is compared as the enum's name. A primal core row has no quantity and
                // no grade; every other item shows its quantity.
                if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
                    SetEquipObtained(itemBase, "");
                else
                    SetItemsObtained(itemBase, accountItem.quantity);
            }
        }
    }

    public void DisplayObtainedPanel()
    {
        obtainedPanel.SetActive(true);
    }
}
