using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The marketplace. Seed: Kael's mi-1 (no bids), mi-2 (my lost bid mb-1, Mira leads), Mira's mi-3; mine ended:
// mi-4 sold to Mira, mi-5 and mi-7 unsold; Kael's ended mi-6 won by my bid mb-4; ai-m2/ai-m3 equipped in a team.
public class MarketTests : LobbyFixture
{
    /// <summary>
    /// First throws if the id is not in the server's listings, so a typo fails the test at the
    /// lookup.
    /// </summary>
    MarketplaceItemObj Listing(string id) => server.State.marketplaceItems.First(m => m.id == id);

    readonly int gems;

    /// <summary>
    /// xUnit builds a new instance for each test, so this is the gem balance at sign-in for every
    /// test. Assertions compare against it rather than a fixed number.
    /// </summary>
    public MarketTests() => gems = server.Player.wallet.gemAmount; // as signed in

    /// <summary>
    /// Always enters through the buy screen so the auction list is rebuilt. The card is matched by
    /// listing id, not position, and cards without a listing are skipped.
    /// </summary>
    void OpenAuction(string id)
    {
        Tap("MarketplaceModeSelectController.DisplayMarketplaceBuy");
        TapCard<MarketplaceAuctionItemNodeController>(n => n.marketplaceItemRef?.id == id, "DisplayBidScreen");
    }

    /// <summary>
    /// Same as OpenAuction, for the sell list: the card is matched by account item id.
    /// </summary>
    void SelectToSell(string accountItemId)
    {
        Tap("MarketplaceModeSelectController.DisplayMarketplaceSell");
        TapCard<MarketplaceSellItemNodeController>(n => n.accountItemRef?.id == accountItemId, "SelectItem");
    }

    [Fact]
    public void ModeSelectOpensBuyingAndSelling()
    {
        MarketplaceModeSelectController mode = Find<MarketplaceModeSelectController>();
        Tap("MarketplaceModeSelectController.DisplayMarketplaceModeSelect");
        Assert.True(mode.marketplaceModeSelectPopupPanel.activeSelf);
        Tap("MarketplaceModeSelectController.DisplayMarketplaceBuy");
        Assert.False(mode.marketplaceModeSelectPopupPanel.activeSelf);
        Assert.True(mode.marketplaceBuyController.marketplaceBuyMainPanel.activeSelf && mode.marketplaceBuyController.marketplaceAuctionPanel.activeSelf);
        Tap("MarketplaceBuyController.CloseMarketplaceBuyMainPanel");
        Tap("MarketplaceModeSelectController.DisplayMarketplaceModeSelect");
        Tap("MarketplaceModeSelectController.DisplayMarketplaceSell");
        Assert.True(mode.marketplaceSellController.marketplaceSellMainPanel.activeSelf && mode.marketplaceSellController.marketplaceSellPanel.activeSelf);
        // 3 is the count of my listings with status 1. Ended but uncollected ones count too (see
        // the count and the listing ids in the later tests).
        Assert.Contains("MarketplaceSellController.maxListingText: 3/5", Show("MarketplaceSellController"));
    }

    [Fact]
    public void BrowseAuctionsAndFilterByType()
    {
        Tap("MarketplaceModeSelectController.DisplayMarketplaceBuy");
        List<MarketplaceAuctionItemNodeController> nodes = Shown<MarketplaceAuctionItemNodeController>();
        // The buy list shows every status-1 listing in server order, ended ones included.
        Assert.Equal(server.State.marketplaceItems.Where(m => m.status == 1).Select(m => m.id), nodes.Select(n => n.marketplaceItemRef.id));
        MarketplaceAuctionItemNodeController scroll = nodes.First(n => n.marketplaceItemRef.id == "mi-2"), ended = nodes.First(n => n.marketplaceItemRef.id == "mi-6");
        // The price shown is the lowest allowed bid. Prices move in steps of 5, so a latest bid of
        // 75 gives 80.
        Assert.Equal(("Morph Scroll (Cerastes)", "Seller: Kael", "[Latest Bid: 75 Gem by Mira]", "80"),
            (scroll.itemNameText.text, scroll.sellerText.text, scroll.bidStatusText.text, scroll.priceText.text));
        // This depends on the bid-less listing being first in the seed order.
        Assert.Equal("[No Bids]", nodes[0].bidStatusText.text);
        Assert.True(scroll.timerRoot.activeSelf && scroll.placeBidButtonGroup.interactable);
        Assert.False(ended.timerRoot.activeSelf || ended.placeBidButtonGroup.interactable);

        // The filter index is looked up by type name, so the test does not depend on the filter
        // order. Index 0 is all types.
        Tap("MarketplaceBuyController.SelectFilterIndex " + AxieDatabaseHelper.GetListableItemTypeIndexByName("MetaCrystal"));
        Assert.Equal(new[] { "mi-1" }, Shown<MarketplaceAuctionItemNodeController>().Select(n => n.marketplaceItemRef.id));
        Tap("MarketplaceBuyController.SelectFilterIndex 0");
        Assert.Equal(nodes.Count, Shown<MarketplaceAuctionItemNodeController>().Count);
    }

    [Fact]
    public void AuctionShowsDetailsAndBidHistoryAndRefreshWaitsItsLock()
    {
        OpenAuction("mi-2");
        // One bid controller serves every auction; later opens reuse the same instance.
        MarketplaceAuctionItemBidController bid = Find<MarketplaceAuctionItemBidController>();
        Assert.True(bid.mainPopup.activeSelf);
        Assert.Equal(("Morph Scroll", "[Latest Bid: 75 Gem by Mira]", "80", "Part", "Cerastes"),
            (bid.itemNameText.text, bid.bidStatusText.text, bid.priceText.text, bid.statNameTexts[0].text, bid.statValueTexts[0].text));
        Assert.Equal(new[] { "Kael started auction", "Player placed a bid", "Mira placed a bid" },
            Shown<MarketplaceBidHistoryNodeController>().Select(n => n.descText.text));

        // The refresh button stays locked for 30 seconds after the popup opens.
        bid.RefreshPlaceBid();
        // Refreshing reloads in place: the popup stays open and the lock starts again.
        Engine.RunUntilIdle(10);
        Assert.True(bid.mainPopup.activeSelf);
        Assert.False(bid.refreshButtonGroup.interactable);
        Engine.RunFor(25);
        Assert.True(bid.refreshButtonGroup.interactable);
    }

    [Fact]
    public void RaiseLowerAndPlaceABid()
    {
        // This listing has no bids, so the floor is its starting price of 60. One step up gives
        // 65.
        OpenAuction("mi-1");
        MarketplaceAuctionItemBidController bid = Find<MarketplaceAuctionItemBidController>();
        Tap("MarketplaceAuctionItemBidController.MinusPrice"); // not below the starting price
        Assert.Equal(60, bid.selectedPrice);
        Tap("MarketplaceAuctionItemBidController.AddPrice");
        Tap("MarketplaceAuctionItemBidController.AttemptBidItem");
        Assert.Equal("Place bid with 65 Rainbow Gems?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");

        Assert.Equal(("w-player", 65), (Listing("mi-1").latestBid.accountWalletId, Listing("mi-1").latestBid.price));
        // The gems are taken when the bid is placed, not when the auction ends.
        Assert.Equal(gems - 65, server.Player.wallet.gemAmount);
        Assert.Contains("ObtainedController.obtainedTexts[0]: Fiery Meta II bid 65 Rainbow Gems", Show("ObtainedController"));
        // The popup opens again on the auction: my leading bid, no bid on it.
        Assert.Equal("[Latest Bid: 65 Gem by Player]", bid.bidStatusText.text);
        Assert.False(bid.bidButtonGroup.interactable);

        // Raising is capped by the gems held, lowering stays above the latest bid.
        server.Player.wallet.gemAmount = 44;
        OpenAuction("mi-3");
        Tap("MarketplaceAuctionItemBidController.AddPrice");
        Assert.Equal(40, bid.selectedPrice);
        OpenAuction("mi-2");
        Tap("MarketplaceAuctionItemBidController.MinusPrice");
        Assert.Equal(80, bid.selectedPrice);
    }

    [Fact]
    public void MyListingMyLeadingBidAndAnEndedAuctionCannotBeBidOn()
    {
        // Pushing the end into the future makes this a running listing of mine. That leaves "own
        // item" as the only reason to refuse it.
        Listing("mi-7").endDate = Now + 3600;
        Listing("mi-3").latestBid = server.State.marketplaceBids.First(b => b.bid.id == "mb-4").bid; // mine, leading
        MarketplaceAuctionItemBidController bid = Find<MarketplaceAuctionItemBidController>();
        foreach ((string id, string refusal) in new[] { ("mi-7", "Cannot bid on your own item"), ("mi-3", "You hold the latest bid"), ("mi-6", "Auction has ended") })
        {
            OpenAuction(id);
            Assert.False(bid.bidButtonGroup.interactable);
            // A tap that gets through anyway: the server's refusal shows once, the gems stay.
            Tap("MarketplaceAuctionItemBidController.BidItem");
            AssertRefused(refusal);
            Assert.Equal(gems, server.Player.wallet.gemAmount);
            // The error panel is closed so that each refusal is checked on its own.
            Tap("AxieLobbyController.HideErrorPanel");
        }
    }

    [Fact]
    public void MyBidsCollectAWonItemAndTheRefundOfALostBid()
    {
        Tap("MarketplaceModeSelectController.DisplayMarketplaceBuy");
        Tap("MarketplaceBuyController.InitializeBidsList");
        Assert.Equal(new[] { ("mb-1", "Bid Lost", true), ("mb-4", "Bid Won", true) },
            Shown<MarketplaceBidNodeController>().Select(n => (n.marketplaceItemBidRef.id, n.bidStatusText.text, n.collectButtonGroup.interactable)));
        // Chests are summed over every stack of that base, since a won item may land in a new
        // stack or an existing one.
        int chests = server.Player.wallet.accountItems.Where(i => i.accountItemItemBaseId == "ib-chest").Sum(i => i.quantity);

        TapCard<MarketplaceBidNodeController>(n => n.marketplaceItemBidRef?.id == "mb-4", "CollectBid");
        Assert.Equal(chests + 1, server.Player.wallet.accountItems.Where(i => i.accountItemItemBaseId == "ib-chest").Sum(i => i.quantity));
        Assert.Contains("ObtainedController.obtainedTexts[0]: 1 Primal Chest", Show("ObtainedController"));
        TapCard<MarketplaceBidNodeController>(n => n.marketplaceItemBidRef?.id == "mb-1", "CollectBid");
        // A lost bid refunds exactly what was bid: 65 gems.
        Assert.Equal(gems + 65, server.Player.wallet.gemAmount);
        // The lobby's gem counter follows the wallet.
        Assert.Equal((gems + 65).ToString(), lobby.gemCount.text);
        // The list comes back after the reload: both collected, nothing more to collect.
        Assert.All(Shown<MarketplaceBidNodeController>(), n => Assert.Equal(("Collected", false), (n.bidStatusText.text, n.collectButtonGroup.interactable)));
    }

    [Fact]
    public void SellAnOwnedItemAtAPriceSet()
    {
        // The floor for a new listing is the base price, 60. Two steps up give 70.
        SelectToSell("ai-17");
        MarketplaceSellController sell = Find<MarketplaceSellController>();
        Assert.Equal(("Morph Scroll", "LIST", "60", true), (sell.itemNameText.text, sell.sellButtonText.text, sell.priceText.text, sell.sellButtonGroup.interactable));
        Tap("MarketplaceSellController.MinusPrice"); // not below the base price
        Tap("MarketplaceSellController.AddPrice");
        Tap("MarketplaceSellController.AddPrice");
        Tap("MarketplaceSellController.AttemptListItem");
        Assert.Equal("List item for 70 Rainbow Gems?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");

        // A new listing is appended to the end of the server's list.
        MarketplaceItemObj listed = server.State.marketplaceItems.Last();
        Assert.Equal(("ai-17", 70, 1), (listed.AccountItem.id, listed.price, listed.AccountItem.quantity));
        Assert.Contains("ObtainedController.obtainedTexts[0]: Morph Scroll for 70 Rainbow Gems", Show("ObtainedController"));
        // One more uncollected listing: 3/5 becomes 4/5.
        Assert.Equal("4/5", sell.maxListingText.text);
        Assert.Equal("ON SALE", Shown<MarketplaceSellItemNodeController>().First(n => n.accountItemRef?.id == "ai-17").itemCount.text);
    }

    [Fact]
    public void TheSellButtonShowsWhatStopsAListing()
    {
        MarketplaceSellController sell = Find<MarketplaceSellController>();
        // Only an item in use offers the unequip button. The other blocked states just disable the
        // sell button.
        foreach ((string id, string state) in new[] { ("ai-18", "ON SALE"), ("ai-9", "NEEDS RESET"), ("ai-m2", "IN USE"), ("ai-m3", "IN USE") })
        {
            SelectToSell(id);
            Assert.Equal((state, false, state == "IN USE"), (sell.sellButtonText.text, sell.sellButtonGroup.interactable, sell.unequipButton.activeSelf));
        }
        // Tapped anyway, the server refuses an item in use.
        Tap("MarketplaceSellController.ListItem");
        AssertRefused("Unequip this item first");
        // The refused listing left the count of my status-1 listings at 3.
        Assert.Equal(3, server.State.marketplaceItems.Count(m => m.AccountWallet.id == "w-player" && m.status == 1));

        server.Player.wallet.listLimit = 3;
        // The list limit is read from the reloaded account, so the change only shows after the
        // refresh.
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        SelectToSell("ai-17");
        Assert.Equal(("MAXED LISTING", false, "3/3"), (sell.sellButtonText.text, sell.sellButtonGroup.interactable, sell.maxListingText.text));
        // A limit of 0 means no listing at all, not a limit reached.
        server.Player.wallet.listLimit = 0;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        SelectToSell("ai-17");
        Assert.Equal(("NO LISTING", false, "N/A"), (sell.sellButtonText.text, sell.sellButtonGroup.interactable, sell.maxListingText.text));
    }

    [Fact]
    public void UnequipAnItemInUseThenListIt()
    {
        SelectToSell("ai-m2");
        Tap("MarketplaceSellController.AttemptRemoveEquip");
        Assert.Equal("Unequip this from all Teams?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");
        // Unequipping removes the core from every team, not just one.
        Assert.DoesNotContain(server.Player.wallet.accountTeams, t => t.primalCoreIds.Contains("ai-m2"));
        Assert.Equal("REMOVED FROM TEAMS", Find<ObtainedController>().titleText.text);
        SelectToSell("ai-m2");
        Assert.Equal(("LIST", true), (Find<MarketplaceSellController>().sellButtonText.text, Find<MarketplaceSellController>().sellButtonGroup.interactable));
    }

    [Fact]
    public void MyListingsTheirBidsRelistAndCollect()
    {
        Tap("MarketplaceModeSelectController.DisplayMarketplaceSell");
        Tap("MarketplaceSellController.InitializeListing");
        List<MarketplaceListingItemNodeController> nodes = Shown<MarketplaceListingItemNodeController>();
        Assert.Equal(new[] { ("mi-4", "Sold", "35"), ("mi-5", "Expired", "45"), ("mi-7", "Expired", "50") },
            nodes.Select(n => (n.marketplaceItemRef.id, n.statusText.text, n.priceText.text)));
        // Only a sold listing shows its bids, and only an unsold one offers a relist.
        Assert.Equal(("BIDS (1)", true, false), (nodes[0].viewBidsText.text, nodes[0].viewBidsButton.activeSelf, nodes[0].relistButton.activeSelf));
        Assert.True(nodes[1].relistButton.activeSelf && !nodes[1].viewBidsButton.activeSelf);

        TapCard<MarketplaceListingItemNodeController>(n => n.marketplaceItemRef?.id == "mi-4", "ViewBids");
        Assert.Equal(new[] { "Player started auction", "Mira placed a bid" }, Shown<MarketplaceBidHistoryNodeController>().Select(n => n.descText.text));
        Tap("MarketplaceBidHistoryController.ClosePopup");

        // Relist the unsold mi-5: it runs again at the same price.
        TapCard<MarketplaceListingItemNodeController>(n => n.marketplaceItemRef?.id == "mi-5", "RelistItem");
        Assert.Equal("Relist item for sale?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");
        Assert.True(Listing("mi-5").endDate > Now);
        MarketplaceListingItemNodeController relisted = Shown<MarketplaceListingItemNodeController>().First(n => n.marketplaceItemRef.id == "mi-5");
        Assert.True(relisted.timerRoot.activeSelf && !relisted.collectButtonGroup.interactable);
        // A running listing is not collected: the tap does nothing.
        TapCard<MarketplaceListingItemNodeController>(n => n.marketplaceItemRef?.id == "mi-5", "CollectItem");
        // Status stays 1 (uncollected) while the listing runs.
        Assert.Equal(1, Listing("mi-5").status);

        // Collect the sale's gems, then take back the unsold chest.
        TapCard<MarketplaceListingItemNodeController>(n => n.marketplaceItemRef?.id == "mi-4", "CollectItem");
        // Collecting sets the status to 0. The sold item leaves my wallet.
        Assert.Equal((gems + 35, 0), (server.Player.wallet.gemAmount, Listing("mi-4").status));
        Assert.DoesNotContain(server.Player.wallet.accountItems, i => i.id == "ai-18");
        Tap("MarketplaceSellController.InitializeListing");
        TapCard<MarketplaceListingItemNodeController>(n => n.marketplaceItemRef?.id == "mi-7", "CollectItem");
        // Collecting an unsold listing returns the item: nothing of it stays on sale.
        Assert.Equal(0, server.Player.wallet.accountItems.First(i => i.id == "ai-m4").onSaleQuantity);
        Assert.Contains("ObtainedController.obtainedTexts[0]: 1 Primal Chest", Show("ObtainedController"));
        Tap("MarketplaceSellController.InitializeListing");
        // Collected listings drop out of the list. Only the relisted one remains.
        Assert.Equal(new[] { "mi-5" }, Shown<MarketplaceListingItemNodeController>().Select(n => n.marketplaceItemRef.id));
    }
}
