/*
 * Draws one cell of the explore map and, when clicked, asks the map controller to move there.
 * SetMapNode binds the node data and the shared map object, then draws the cell at once.
 * RefreshNode chooses which of the lock, explore, blocked, revealed-loot and revealed-chimera
 * visuals is shown, and whether the cell is clickable. It decides from the node's status and the
 * map's turn, stamina, health and neighbour state. The map controller calls RefreshNode on every
 * cell after a successful move or camp reply, and LockNode on every cell when a move is sent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class LandExploreMapNodeController : MonoBehaviour
{
    public LandExploreMapController landExploreMapController;
    public GameObject lockRoot;
    public GameObject exploreRoot;
    public GameObject blockedExploreRoot;
    public GameObject revealedLootRoot;
    public Image lootImage;
    public TextMeshProUGUI lootQuantityText;
    public GameObject revealedChimeraRoot;
    public CanvasGroup rootCanvasGroup;
    public ExploreMapNodeObj mapNodeRef;
    /// <summary>
    /// The same ExploreMapObj the map controller holds, so stamina, health and turn updated there
    /// are read here on the next refresh.
    /// </summary>
    public ExploreMapObj mapRef;
    

    public void UpdateMapNode(ExploreMapNodeObj updatedNode, bool isNeighbourExplored, bool isNeighbourBlocked)
    {
        // Only the node reference is replaced; the two flags are not read, because RefreshNode
        // works out neighbour state from mapRef itself.
        mapNodeRef = updatedNode;
        RefreshNode();
    }

    public void SetMapNode(LandExploreMapController landExploreMapController, ExploreMapNodeObj mapNodeRef, ExploreMapObj mapRef)
    {
        this.landExploreMapController = landExploreMapController;
        this.mapNodeRef = mapNodeRef;
        this.mapRef = mapRef;
        RefreshNode();
    }

    public void LockNode()
    {
        // Only interactable is cleared; alpha and visuals are left as they are, so the cell looks
        // unchanged while a move is pending.
        if(rootCanvasGroup.interactable)
        {
            rootCanvasGroup.interactable = false;
        }
    }

    public void RefreshNode()
    {
        bool hasStamina = mapRef.stamina > 0;
        bool hasHealth = mapRef.health > 0;

        bool isFirstTurn = mapRef.IsFirstTurn();
        bool isSideNode = mapRef.IsSideNode(mapNodeRef);

        bool isNeighbourExplored = mapRef.HasExploredNeighbourNode(mapNodeRef);
        bool isNeighbourBlockedByHostile = mapRef.HasBlockedNeighbourNode(mapNodeRef);

        // On the first turn, a side node with status 0 is offered for exploring and any other side
        // node hides every visual. Nodes that are not side nodes, and every node after the first
        // turn, go on to the status checks below.
        if (isFirstTurn && isSideNode)
        {
            if (mapNodeRef.status == 0)
            {
                lockRoot.SetActive(false);
                exploreRoot.SetActive(true);
                blockedExploreRoot.SetActive(false);
                revealedLootRoot.SetActive(false);
                revealedChimeraRoot.SetActive(false);
                // A cell is clickable only while both stamina and health are above zero; otherwise
                // it stays visible at 0.6 alpha.
                if (hasStamina && hasHealth)
                {
                    rootCanvasGroup.interactable = true;
                    rootCanvasGroup.alpha = 1f;
                }
                else
                {
                    rootCanvasGroup.interactable = false;
                    rootCanvasGroup.alpha = 0.6f;
                }
            }
            else
            {
                lockRoot.SetActive(false);
                exploreRoot.SetActive(false);
                blockedExploreRoot.SetActive(false);
                revealedLootRoot.SetActive(false);
                revealedChimeraRoot.SetActive(false);
                rootCanvasGroup.interactable = false;
            }
        }
        else if (mapNodeRef.status == 0)
        {
            // For an unexplored node: with an explored neighbour and no blocked neighbour it can
            // be explored. With a blocked neighbour it shows the blocked visual, and with no
            // explored neighbour it stays locked.
            if (isNeighbourExplored)
            {
                if (!isNeighbourBlockedByHostile)
                {
                    lockRoot.SetActive(false);
                    exploreRoot.SetActive(true);
                    blockedExploreRoot.SetActive(false);
                    revealedLootRoot.SetActive(false);
                    revealedChimeraRoot.SetActive(false);
                    if (hasStamina && hasHealth)
                    {
                        rootCanvasGroup.interactable = true;
                        rootCanvasGroup.alpha = 1f;
                    }
                    else
                    {
                        rootCanvasGroup.interactable = false;
                        rootCanvasGroup.alpha = 0.6f;
                    }
                }
                else
                {
                    lockRoot.SetActive(false);
                    exploreRoot.SetActive(false);
                    blockedExploreRoot.SetActive(true);
                    revealedLootRoot.SetActive(false);
                    revealedChimeraRoot.SetActive(false);
                    rootCanvasGroup.interactable = false;
                }
            }
            else
            {
                lockRoot.SetActive(true);
                exploreRoot.SetActive(false);
                blockedExploreRoot.SetActive(false);
                revealedLootRoot.SetActive(false);
                revealedChimeraRoot.SetActive(false);
                rootCanvasGroup.interactable = false;
            }
        }
        else if (mapNodeRef.status == 1)
        {
            // Status 1 shows what the node yielded, using the same label rules as the loot list.
            // Shard shows in whole thousands (3000 gives "3K"), Gem and AXP as plain numbers, and
            // other items as "x" plus the count.
            if (mapNodeRef.dropType.Equals("Item"))
            {
                revealedLootRoot.SetActive(true);
                string itemName = mapNodeRef.itemName;
                if(itemName.Equals("Shard"))
                {
                    lootImage.sprite = ResourceHelper.LoadItemSprite(itemName);
                    int quantity = mapNodeRef.itemQuantity / 1000;
                    lootQuantityText.text = quantity.ToString() + "K";
                }
                else if(itemName.Equals("Gem") || itemName.Equals("AXP"))
                {
                    lootImage.sprite = ResourceHelper.LoadItemSprite(itemName);
                    lootQuantityText.text = mapNodeRef.itemQuantity.ToString();
                }
                else
                {
                    ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseByName(mapNodeRef.itemName);
                    lootImage.sprite = ResourceHelper.LoadItemSprite(itemBase.imageUrl);
                    lootQuantityText.text = "x" + mapNodeRef.itemQuantity.ToString();
                }
            }
            else if (mapNodeRef.dropType.Equals("Chimera"))
            {
                // A status 1 Chimera shows the AXP reward, read from the explore controller's
                // axpPerChimera rather than from the node's itemQuantity.
                revealedLootRoot.SetActive(true);
                lootImage.sprite = ResourceHelper.LoadItemSprite("AXP");
                lootQuantityText.text = landExploreMapController.landExploreController.axpPerChimera.ToString();
            }
            else
            {
                revealedLootRoot.SetActive(false);
            }

            lockRoot.SetActive(false);
            exploreRoot.SetActive(false);
            blockedExploreRoot.SetActive(false);
            revealedChimeraRoot.SetActive(false);
            rootCanvasGroup.interactable = false;
        }
        else if (mapNodeRef.status == 2)
        {
            // Status 2 with a Chimera shows the chimera. Unlike exploring, it needs only health
            // above zero to be clickable, and the move it sends plays the attack pose.
            if (mapNodeRef.dropType.Equals("Chimera"))
            {
                lockRoot.SetActive(false);
                exploreRoot.SetActive(false);
                blockedExploreRoot.SetActive(false);
                revealedLootRoot.SetActive(false);
                revealedChimeraRoot.SetActive(true);
                if (hasHealth)
                {
                    rootCanvasGroup.interactable = true;
                    rootCanvasGroup.alpha = 1f;
                }
                else
                {
                    rootCanvasGroup.interactable = false;
                    rootCanvasGroup.alpha = 0.6f;
                }
            }
            else
            {
                lockRoot.SetActive(false);
                exploreRoot.SetActive(false);
                blockedExploreRoot.SetActive(false);
                revealedLootRoot.SetActive(false);
                revealedChimeraRoot.SetActive(false);
                rootCanvasGroup.interactable = false;
            }
        }
    }

    public void MoveExplore()
    {
        // Passes this view to the map controller, which reads mapNodeRef for the target
        // coordinates.
        landExploreMapController.MoveExplore(this);
    }
}
