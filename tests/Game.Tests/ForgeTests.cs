/*
 * Drives the forge, inventory, lab and shop screens by tapping controller methods named as
 * strings. Show returns a screen's text as "Controller.field: value" lines, which the tests
 * search. Quantity sums all stacks of an item base, so counts hold however items are split across
 * stacks, and Item returns null once a stack is gone. Tests capture counts before an action and
 * assert the differences after it. For actions behind a confirmation, they check that nothing
 * changes until ConfirmationController.Confirm is tapped. Wallet edits are followed by a lobby
 * reload before the screen is read again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The forges (meta, primal, spirit, scroll), the inventory, the lab and the shop, from the lobby.
public class ForgeTests : LobbyFixture
{
    /// <summary>
    /// Yields null once the stack is gone, which tests use to confirm that salvage or use-all
    /// removed it.
    /// </summary>
    AccountItemObj Item(string id) => Player.wallet.accountItems.FirstOrDefault(i => i.id == id);
    /// <summary>
    /// Sums quantity over every stack of the item base, giving 0 when there are none.
    /// </summary>
    int Quantity(string itemBaseId) => Player.wallet.accountItems.Where(i => i.accountItemItemBaseId == itemBaseId).Sum(i => i.quantity);

    /// <summary>
    /// Opens each of the four forges from the mode select popup and checks that the popup closes
    /// each time. Then it checks that the forge panels are open together, and that the spirit forge
    /// shows 10 stones and 20 dust.
    /// </summary>
    [Fact]
    public void ModeSelectOpensEachForge_SpiritForgeShowsItsMaterials()
    {
        ForgeModeSelectController select = Find<ForgeModeSelectController>();
        foreach (string forge in new[] { "Meta", "Primal", "Spirit", "Scroll" })
        {
            // The popup is opened again before each forge because opening a forge closes it.
            Tap("ForgeModeSelectController.DisplayForgeModeSelect");
            Tap("ForgeModeSelectController.Display" + forge + "Forge");
            Assert.False(select.forgeModeSelectPopupPanel.activeSelf);
        }
        Assert.True(Find<ForgeController>().forgePanel.activeSelf && Find<PrimalForgeController>().forgePanel.activeSelf && Find<ScrollForgeController>().forgePanel.activeSelf);
        Assert.Contains("SpiritForgeController.spiritStoneText: 10", Show("SpiritForgeController"));
        Assert.Contains("SpiritForgeController.spiritDustText: 20", Show("SpiritForgeController"));
    }

    [Fact]
    public void MetaForgeCraftsAMetaAndEssenceFromFragments()
    {
        int metas = Quantity("ib-meta1"), shards = Player.wallet.shardAmount;
        Tap("ForgeModeSelectController.DisplayMetaForge");
        // Mode 1 is the craft tab. After a craft the screen returns to tab 0, the owned list, with
        // the new item selected.
        Tap("ForgeController.SelectModeType 1");
        TapCard<MetaForgeNodeController>(n => n.type == "Craft" && n.metaBaseObj.name == "Fiery Meta I", "SelectMeta");
        Assert.Contains("ForgeController.essenceCostText: 20/5", Show("ForgeController"));
        Tap("ForgeController.CraftMeta");
        Assert.Contains("ObtainedController.obtainedTexts[0]: 1 Fiery Meta I", Show("ObtainedController"));
        Assert.Equal(metas + 1, Quantity("ib-meta1"));
        Assert.Equal(0, Find<ForgeController>().selectedType); // the owned tab, the new meta selected
        Assert.Equal("Fiery Meta I", Find<ForgeController>().selectedMetaRef.metaBaseObj.name);

        Tap("ForgeController.SelectModeType 1");
        TapCard<MetaForgeNodeController>(n => n.type == "Craft" && n.metaBaseObj.name == "Fiery Essence", "SelectMeta");
        // One AddQuantity raises the amount to 2, so 20 of the 25 fragments held are needed.
        Tap("ForgeController.AddQuantity 1");
        Assert.Contains("ForgeController.fragmentCostText: 25/20", Show("ForgeController"));
        Tap("ForgeController.CraftMeta");
        Assert.Contains("ObtainedController.obtainedTexts[0]: 2 Fiery Essence", Show("ObtainedController"));
        Assert.Equal(5, Quantity("ib-frag"));
        Assert.Equal(shards - 20 - 2000, Player.wallet.shardAmount);
        // The client session wallet must show the same shards as the server after both crafts.
        Assert.Equal(Player.wallet.shardAmount, AxieSessionHelper.GetAccountWallet().shardAmount);
    }

    /// <summary>
    /// The first upgrade of ai-13 at 50% fails and keeps it selected; the second turns it into
    /// ib-meta2. Salvage waits for confirmation and then returns 4 fragments. An equipped meta
    /// cannot be salvaged, and confirming unequips it from team t-p2.
    /// </summary>
    [Fact]
    public void MetaUpgradeFailsThenSucceeds_SalvageAndUnequipAfterConfirming()
    {
        Tap("ForgeModeSelectController.DisplayMetaForge");
        TapCard<MetaForgeNodeController>(n => n.metaObj?.accountItemObj?.id == "ai-13", "SelectMeta");
        Assert.Contains("ForgeController.upgradeSuccessRateText: 50% Success", Show("ForgeController"));
        Tap("ForgeController.UpgradeMeta");
        Assert.Contains("AxieLobbyController.messageText: Upgrade Failed", Show("AxieLobbyController"));
        // After the failed try, the fiery count outside stack ai-18 is 15.
        Assert.Equal(15, Quantity("ib-fiery") - Item("ai-18").quantity);
        Assert.Equal("ai-13", Find<ForgeController>().selectedMetaRef.accountItemObj.id); // still selected
        Tap("ForgeController.UpgradeMeta");
        Assert.Contains("ObtainedController.titleText: Success", Show("ObtainedController"));
        Assert.Equal("ib-meta2", Item("ai-13").accountItemItemBaseId);

        int fragments = Quantity("ib-frag");
        Tap("ForgeController.InitiateSalvageMeta");
        Assert.NotNull(Item("ai-13"));
        Assert.Equal(fragments, Quantity("ib-frag")); // nothing before the confirmation
        Tap("ConfirmationController.Confirm");
        Assert.Null(Item("ai-13"));
        Assert.Equal(fragments + 4, Quantity("ib-frag"));

        TapCard<MetaForgeNodeController>(n => n.metaObj?.accountItemObj?.id == "ai-f4", "SelectMeta");
        ForgeController forge = Find<ForgeController>();
        Assert.True(forge.unequipButton.activeSelf);
        Assert.False(forge.salvageButtonCanvasGroup.interactable);
        Tap("ForgeController.AttemptRemoveEquip");
        Assert.Contains("ConfirmationController.confirmationText: Unequip this from all Teams?", Show("ConfirmationController"));
        Tap("ConfirmationController.Confirm");
        Assert.DoesNotContain("ai-f4", Player.wallet.accountTeams.First(t => t.id == "t-p2").metaIds);
        Assert.Contains("ObtainedController.titleText: REMOVED FROM TEAMS", Show("ObtainedController"));
    }

    [Fact]
    public void MetaForgeFilters_ShortOfEssenceCraftStaysOff_ListKeepsItsWidth()
    {
        Tap("ForgeModeSelectController.DisplayMetaForge");
        RectTransform list = (RectTransform)Find<ForgeController>().scrollRect.transform;
        list.sizeDelta = new Vector2(600, 800);
        // One step of the type filter lands on Fiery, and grade 2 then leaves only ai-f4.
        Tap("ForgeController.NextTypeFilter");
        Assert.Contains("ForgeController.typeFilterText: Fiery", Show("ForgeController"));
        Tap("ForgeController.SelectGrade 2");
        Assert.Equal(new[] { "ai-f4" }, Find<ForgeController>().filteredMetaList.Select(m => m.accountItemObj.id));
        Tap("ForgeController.SelectModeType 1");
        Assert.Equal(new Vector2(600, 1100), list.sizeDelta);
        TapCard<MetaForgeNodeController>(n => n.type == "Craft" && n.metaBaseObj.name == "Glacier Meta I", "SelectMeta");
        Assert.Contains("ForgeController.essenceCostText: 0/5", Show("ForgeController"));
        Assert.False(Find<ForgeController>().craftButtonCanvasGroup.interactable);
    }

    /// <summary>
    /// Raising ai-8 by two grades costs 15 of 40 dust, leaving 25. Resetting ai-9 to grade 0
    /// returns 5 dust (30), and salvaging it returns 10 more (40). Enchanting ai-8 uses the single
    /// enchant item and keeps ai-8 selected with its enchant shown.
    /// </summary>
    [Fact]
    public void PrimalForgeUpgradesByGrades_ResetsSalvagesAndEnchants()
    {
        Tap("ForgeModeSelectController.DisplayPrimalForge");
        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-8", "SelectPrimal");
        Tap("PrimalForgeController.AddQuantity 1");
        Assert.Contains("PrimalForgeController.upgradeQuantityText: +2", Show("PrimalForgeController"));
        Assert.Contains("PrimalForgeController.upgradeCostText: 40/15", Show("PrimalForgeController"));
        Tap("PrimalForgeController.UpgradePrimal");
        Assert.Contains("ObtainedController.obtainedTexts[0]: Primal Core +2", Show("ObtainedController"));
        Assert.Equal(2, Item("ai-8").ItemMetadatas.GetMetadataByName("Grade").factor);
        Assert.Equal(25, Quantity("ib-dust"));

        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-9", "SelectPrimal");
        Tap("PrimalForgeController.InitiateResetItem");
        Tap("ConfirmationController.Confirm");
        Assert.Equal(0, Item("ai-9").ItemMetadatas.GetMetadataByName("Grade").factor);
        Assert.Equal(30, Quantity("ib-dust"));

        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-9", "SelectPrimal");
        Tap("PrimalForgeController.InitiateSalvageItem");
        Tap("ConfirmationController.Confirm");
        Assert.Null(Item("ai-9"));
        Assert.Equal(40, Quantity("ib-dust"));

        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-8", "SelectPrimal");
        Tap("PrimalForgeController.DisplayPrimalEnchant");
        Assert.Contains("PrimalEnchantController.enchantItemQuantityTexts[0]: 1", Show("PrimalEnchantController"));
        Tap("PrimalEnchantController.SelectEnchantItem 0");
        Tap("PrimalEnchantController.InitiateEnchantItem");
        Tap("ConfirmationController.Confirm");
        Assert.Equal("BreakMoon1", Item("ai-8").ItemMetadatas.GetMetadataByName("Enchant").value);
        Assert.Equal(0, Quantity("ib-enchant"));
        Assert.Equal("ai-8", Find<PrimalForgeController>().selectedPrimalCoreRef.accountItemObj.id);
        Assert.True(Find<PrimalForgeController>().enchantRoot.activeSelf);
    }

    /// <summary>
    /// ai-f3 is at its top grade, so upgrading is off. Two grades on ai-9 need 30 dust: allowed
    /// with 40, refused with 20. Salvage-all removes ai-8 but keeps ai-19, which is on sale.
    /// Unequipping ai-f2 clears it from team t-p2.
    /// </summary>
    [Fact]
    public void PrimalForgeMaxedAndShortOfDust_SalvageAllOfARarity_Unequip()
    {
        Tap("ForgeModeSelectController.DisplayPrimalForge");
        PrimalForgeController forge = Find<PrimalForgeController>();
        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-f3", "SelectPrimal");
        Assert.Contains("PrimalForgeController.upgradeQuantityText: MAXED", Show("PrimalForgeController"));
        Assert.False(forge.upgradeButtonGroup.interactable);
        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-9", "SelectPrimal");
        Tap("PrimalForgeController.AddQuantity 1");
        Assert.True(forge.upgradeButtonGroup.interactable); // 30 of 40 dust
        // Cutting ai-10 to 20 leaves the dust below the 30 needed. The selection and quantity are
        // set again after the reload.
        Item("ai-10").quantity = 20;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-9", "SelectPrimal");
        Tap("PrimalForgeController.AddQuantity 1");
        Assert.Contains("PrimalForgeController.upgradeCostText: 20/30", Show("PrimalForgeController"));
        Assert.False(forge.upgradeButtonGroup.interactable);

        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-8", "SelectPrimal");
        Assert.True(forge.salvageAllButtons.activeSelf);
        Tap("PrimalForgeController.InitiateSalvageAllItem");
        Tap("ConfirmationController.Confirm");
        Assert.Null(Item("ai-8"));
        Assert.NotNull(Item("ai-19")); // the one on sale stays

        TapCard<PrimalForgeNodeController>(n => n.accountItemRef?.id == "ai-f2", "SelectPrimal");
        Assert.True(forge.unequipButton.activeSelf);
        Tap("PrimalForgeController.AttemptRemoveEquip");
        Tap("ConfirmationController.Confirm");
        Assert.DoesNotContain("ai-f2", Player.wallet.accountTeams.First(t => t.id == "t-p2").primalCoreIds);
    }

    [Fact]
    public void ScrollForgeFiltersOwnedScrolls_MergesARandomScroll_SalvagesOne()
    {
        Tap("ForgeModeSelectController.DisplayScrollForge");
        // The loop below cycles the class filter until the screen text shows Beast, which leaves
        // only ai-f5.
        ScrollForgeController forge = Find<ScrollForgeController>();
        while (!Show("ScrollForgeController").Contains("classFilterText: Beast")) Tap("ScrollForgeController.NextClassFilter");
        Assert.Equal(new[] { "ai-f5" }, forge.filteredScrollList.Select(i => i.id));
        TapCard<ScrollForgeNodeController>(n => n.accountItemRef?.id == "ai-f5", "SelectScroll");
        Tap("ScrollForgeController.SelectLevel 2");
        Assert.Contains("ScrollForgeController.partNameText: Ronin", Show("ScrollForgeController"));

        // On the craft tab, the Beast Scroll merge shows two possible base parts at 60% and 40%,
        // with the third slot hidden. Merging adds one scroll and leaves 15 spirit dust; salvaging
        // the new scroll gives 5 back, making 20.
        Tap("ScrollForgeController.SelectModeType 1");
        TapCard<ScrollForgeNodeController>(n => n.type == "Craft" && n.itemBaseRef.name == "Beast Scroll", "SelectScroll");
        string screen = Show("ScrollForgeController");
        Assert.Contains("scrollBasePartRateTexts[0]: 60%", screen); // two bases in the three slots
        Assert.Contains("scrollBasePartRateTexts[1]: 40%", screen);
        Assert.False(forge.scrollBasePartRoots[2].activeSelf);
        int scrolls = Quantity("ib-beastscroll");
        Tap("ScrollForgeController.InitiateMergeScroll");
        Assert.Contains("ConfirmationController.confirmationText: RESULT IS RANDOM, ARE YOU SURE?", Show("ConfirmationController"));
        Tap("ConfirmationController.Confirm");
        Assert.Equal(scrolls + 1, Quantity("ib-beastscroll"));
        Assert.Contains("ObtainedController.titleText: SCROLL CRAFTED", Show("ObtainedController"));
        Assert.Equal(15, Quantity("ib-sdust"));
        Assert.Equal("ib-beastscroll", forge.selectedScrollAccountItemRef.accountItemItemBaseId); // the new one, on the owned tab

        Tap("ScrollForgeController.InitiateSalvageScroll");
        Tap("ConfirmationController.Confirm");
        Assert.Equal(scrolls, Quantity("ib-beastscroll"));
        Assert.Equal(20, Quantity("ib-sdust"));
    }

    /// <summary>
    /// Chest ai-7 holds 2: opening one adds a core, and opening all removes the stack. Using ai-12,
    /// ai-f1 and ai-6 opens the meta forge, the lab and transfusion. DisplayForgeItem opens the
    /// primal forge with ai-f3 selected, and ai-f2 is unequipped from t-p2.
    /// </summary>
    [Fact]
    public void InventoryOpensChests_UsesItemsAndSendsToTheirScreens()
    {
        InventoryController inventory = Find<InventoryController>();
        Tap("InventoryController.DisplayInventoryPanel");
        Tap("InventoryController.SelectFilterIndex 3"); // chests
        // Hidden nodes and nodes without a shown item slot are skipped, so only listed items must
        // be chests.
        Assert.True(inventory.inventoryNodeControllers.Where(n => n.gameObject.activeSelf && n.itemSlot.activeSelf).All(n => n.itemBaseRef.category == "Chest"));
        int cores = Quantity("ib-core");
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-7", "SelectItem");
        Assert.Contains("InventoryController.openAllText: Open 2", Show("InventoryController"));
        Tap("InventoryController.UseItem");
        Assert.Equal(cores + 1, Quantity("ib-core"));
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-7", "SelectItem");
        Tap("InventoryController.UseAllItem");
        Assert.Null(Item("ai-7"));
        Assert.Contains("ObtainedController.obtainedTexts[0]: Primal Core", Show("ObtainedController"));

        Tap("InventoryController.SelectFilterIndex 0");
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-12", "SelectItem");
        Tap("InventoryController.UseConsumableItem");
        Assert.True(Find<ForgeController>().forgePanel.activeSelf);
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-f1", "SelectItem");
        Tap("InventoryController.UseConsumableItem");
        Assert.True(Find<LabResearchController>().labResearchPanel.activeSelf);
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-6", "SelectItem");
        Assert.Contains("InventoryController.statNameTexts[1]: Level", Show("InventoryController")); // its stat rows
        Tap("InventoryController.UseConsumableItem");
        Assert.True(Find<TransfusionController>().transfusionPanel.activeSelf);
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-f3", "SelectItem");
        Tap("InventoryController.DisplayForgeItem");
        Assert.Equal("ai-f3", Find<PrimalForgeController>().selectedPrimalCoreRef.accountItemObj.id);
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-f2", "SelectItem");
        Tap("InventoryController.AttemptRemoveEquip");
        Tap("ConfirmationController.Confirm");
        Assert.DoesNotContain("ai-f2", Player.wallet.accountTeams.First(t => t.id == "t-p2").primalCoreIds);
    }

    /// <summary>
    /// With no energy used, the pack is refused and stays at 3. With 3 used, the pack's 5 energy
    /// would pass the cap, so the client asks first. Confirming uses one pack, and the used count
    /// drops to 0 rather than to -2.
    /// </summary>
    [Fact]
    public void InventoryEnergyPack_FullEnergyRefused_OverTheCapAsksFirst()
    {
        Tap("InventoryController.DisplayInventoryPanel");
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-2", "SelectItem");
        Tap("InventoryController.UseConsumableItem");
        AssertRefused("You have full energy");
        Assert.Equal(3, Item("ai-2").quantity);

        Player.wallet.AccountStat.dailyEnergyCount = 3; // 3 energy used in battles
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        TapCard<InventoryNodeController>(n => n.accountItemRef?.id == "ai-2", "SelectItem");
        Tap("InventoryController.UseConsumableItem");
        Assert.Contains("ConfirmationController.confirmationText: Cannot go beyond Energy Cap.<br>Are you sure?", Show("ConfirmationController"));
        Tap("ConfirmationController.Confirm");
        Assert.Equal(2, Item("ai-2").quantity);
        Assert.Equal(0, Player.wallet.AccountStat.dailyEnergyCount);
        Assert.Contains("ObtainedController.obtainedTexts[0]: 5 Energy", Show("ObtainedController"));
    }

    /// <summary>
    /// Research 0 takes one Ancient Fossil from ai-f1, leaving 1, and yields 5 Spirit Dust; the
    /// row's count then shows 1.
    /// </summary>
    [Fact]
    public void LabResearchesALabItem()
    {
        Tap("LabResearchController.DisplayLabResearch");
        Assert.Contains("LabResearchController.researchNameTexts[0]: Ancient Fossil", Show("LabResearchController"));
        int dust = Quantity("ib-sdust");
        Tap("LabResearchController.Research 0");
        Assert.Equal(1, Item("ai-f1").quantity);
        Assert.Equal(dust + 5, Quantity("ib-sdust"));
        Assert.Contains("ObtainedController.obtainedTexts[0]: 5 Spirit Dust", Show("ObtainedController"));
        Assert.Contains("LabResearchController.researchQuantityTexts[0]: 1", Show("LabResearchController"));
    }

    /// <summary>
    /// Two energy packs cost 40 of 100 gems, raising ai-2 from 3 to 5 and the daily count to 2 of
    /// 5. Buying past the energy cap offers to use one, which is declined here. The chest costs 100
    /// shards, the 100-shard offer restores that count, and a bought icon shows Owned and cannot be
    /// bought again.
    /// </summary>
    [Fact]
    public void ShopSellsWithAQuantityForGemsAndShards_OffersToUseABoughtEnergyPack()
    {
        Tap("ShopController.DisplayShopPanel");
        TapCard<ShopNodeController>(n => n.offerRef?.id == "o-energy", "SelectOffer");
        Tap("ShopController.AddQuantity");
        Assert.Contains("ShopController.itemPriceText: 40", Show("ShopController"));
        Tap("ShopController.PurchaseOffer");
        Assert.Equal(60, Player.wallet.gemAmount);
        Assert.Equal(5, Item("ai-2").quantity);
        Assert.Contains("ShopNodeController.dailyLimitText: Daily 2/5", Show("ShopNodeController"));
        Assert.Contains("ConfirmationController.confirmationText: Cannot go beyond Energy Cap.<br>Consume one now?", Show("ConfirmationController"));

        // Cancel declines using a pack now, so ai-2 stays at 5.
        Tap("ConfirmationController.Cancel");
        int shards = Player.wallet.shardAmount;
        TapCard<ShopNodeController>(n => n.offerRef?.id == "o-chest", "SelectOffer");
        Tap("ShopController.DisplayOfferInfo");
        Assert.True(Find<InfoPanelController>().infoPanelPopup.activeSelf);
        Tap("ShopController.PurchaseOffer");
        Assert.Equal(shards - 100, Player.wallet.shardAmount);

        Tap("ShopController.SelectFilterIndex 1");
        TapCard<ShopNodeController>(n => n.offerRef?.id == "o-shard", "SelectOffer");
        Assert.Contains("ShopController.itemNameText: 100 Shards", Show("ShopController"));
        Tap("ShopController.PurchaseOffer");
        Assert.Equal(shards, Player.wallet.shardAmount);

        Tap("ShopController.SelectFilterIndex 2");
        TapCard<ShopNodeController>(n => n.offerRef?.id == "o-icon", "SelectOffer");
        Tap("ShopController.PurchaseOffer");
        Assert.Contains(Player.wallet.accountProfileIcons, i => i.profileIconId == "icon-4");
        TapCard<ShopNodeController>(n => n.offerRef?.id == "o-icon", "SelectOffer");
        Assert.Contains("ShopNodeController.itemPriceText: Owned", Show("ShopNodeController"));
        Assert.False(Find<ShopController>().purchaseButtonGroup.interactable);
    }

    /// <summary>
    /// DirectShowOfferByType opens the popup straight from an offer type. The 500-gem pass is above
    /// the 100 gems held, so the button is off, yet tapping purchase still reaches the server,
    /// which refuses it and leaves the pass off.
    /// </summary>
    [Fact]
    public void ShopRefusesTooExpensiveOwnedAndOverTheDailyLimit()
    {
        ShopController shop = Find<ShopController>();
        Tap("ShopController.DirectShowOfferByType SeasonPass0 1");
        Assert.True(shop.popupPurchasePanel.activeSelf);
        Assert.Contains("ShopController.itemNameText: Season Pass", Show("ShopController"));
        Assert.False(shop.purchaseButtonGroup.interactable); // 500 gems
        Tap("ShopController.PurchaseOffer");
        AssertRefused("Not enough gems");
        Assert.Equal(0, Player.wallet.AccountStat.seasonPassEnabled);

        TapCard<ShopNodeController>(n => n.offerRef?.id == "o-scroll", "SelectOffer");
        // An owned morph scroll cannot be bought again.
        Assert.False(shop.purchaseButtonGroup.interactable); // the morph scroll is owned

        // A purchase record of 5 stamped with the current time fills o-energy's daily limit of 5,
        // so after the reload its card is off. The server refuses a tapped purchase, and the 100
        // gems stay.
        Player.wallet.AccountOffers.items.Add(new AccountOfferObj { offerBaseId = "o-energy", purchasedQuantity = 5, lastPurchasedDate = DateUtil.GetCurrentUnixTimestamp() });
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        ShopNodeController energy = Shown<ShopNodeController>().First(n => n.offerRef?.id == "o-energy");
        Assert.False(energy.rootButton.interactable);
        TapCard<ShopNodeController>(n => n == energy, "SelectOffer");
        Tap("ShopController.PurchaseOffer");
        AssertRefused("Daily limit reached");
        Assert.Equal(100, Player.wallet.gemAmount);
    }
}
