/*
 * Checks model and helper rules that need no server: which exploration map nodes show open, locked
 * or blocked, quest progress and per-type claim counters, offer time windows and daily purchase
 * limits, and the fallbacks used when client or formula settings are missing or unreadable.
 * Controller checks use LoadScene to build a one-component scene in Engine and get the component
 * back. The other checks call static helpers on data made by GameData.NewSession.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ModelRulesTests
{
    /// <summary>
    /// The field settings are applied first. Then a scene named "Test" holding only T is
    /// registered, loaded and run until idle, and any error logged while it starts fails the test
    /// before the component is returned.
    /// </summary>
    static T LoadScene<T>(params (Type owner, string field)[] leftNull) where T : Component
    {
        foreach (var f in leftNull)
            Engine.SetField(f.owner, f.field, 0);
        Engine.RegisterScene("Test", typeof(T));
        SceneManager.LoadScene("Test");
        Engine.RunUntilIdle();
        Assert.Empty(Engine.Errors);
        return Engine.FindComponent<T>();
    }

    [Fact]
    public void ExploreMapOpensSideNodesFirstThenNeighboursUnlessAChimeraBlocks()
    {
        Engine.Reset();
        LandExploreMapNodeController node = LoadScene<LandExploreMapNodeController>(
            (typeof(LandExploreMapNodeController), "landExploreMapController"));
        // Nodes are added row by row from y = 2 down to y = 0, so mapData starts (0,2), (1,2),
        // (2,2), (0,1).
        ExploreMapObj map = new ExploreMapObj { xCount = 3, yCount = 3, stamina = 5, health = 5, mapData = new List<ExploreMapNodeObj>() };
        for (int y = 2; y >= 0; y--)
            for (int x = 0; x < 3; x++)
                map.mapData.Add(new ExploreMapNodeObj { xPos = x, yPos = y });
        // The xPos check shows that GetNodeMap is indexed x first. The state is named by the first
        // active root, with lockRoot checked before exploreRoot and blockedExploreRoot.
        string Shown(int x, int y)
        {
            node.SetMapNode(null, map.GetNodeMap()[x, y], map);
            Assert.Equal(x, node.mapNodeRef.xPos);
            return node.lockRoot.activeSelf ? "locked" : node.exploreRoot.activeSelf ? "open" : node.blockedExploreRoot.activeSelf ? "blocked" : "other";
        }

        // No node has a status yet, so on the first turn the edge node (0,1) is open while the
        // centre node (1,1) stays locked.
        Assert.True(map.IsFirstTurn());
        Assert.Equal("open", Shown(0, 1));
        Assert.Equal("locked", Shown(1, 1));

        map.GetNodeMap()[0, 1].status = 1;
        map.GetNodeMap()[2, 2].status = 2;
        Assert.False(map.IsFirstTurn());
        // (1,1), beside (0,1), now opens; (2,1), beside (2,2), shows blocked; (2,0) touches
        // neither node and stays locked.
        Assert.Equal("open", Shown(1, 1));
        Assert.Equal("blocked", Shown(2, 1));
        Assert.Equal("locked", Shown(2, 0));
        // Two of the nine nodes have a status, so the explored share is 2/9 ≈ 0.22222, compared to
        // five decimal places.
        Assert.Equal(2f / 9, map.GetExploredPercentage(), 5);
    }

    [Fact]
    public void QuestProgressAndClaimsAreKeptPerType()
    {
        GameData.NewSession();
        AccountWalletObj wallet = AxieSessionHelper.GetAccountWallet();
        wallet.AccountStat.blessingCount = 4;
        wallet.AccountStat.dailyWildHuntWon = 2;
        wallet.AccountStat.seasonLevel = 7;

        Assert.Equal(4, QuestHelper.GetCurrentProgress("BlessingStreak", wallet.AccountStat));
        Assert.Equal(2, QuestHelper.GetCurrentProgress("DailyWildHuntWon", wallet.AccountStat));
        Assert.Equal(7, QuestHelper.GetCurrentProgress("PremiumSeasonLevel", wallet.AccountStat));
        // Every quest type has its progress and its own claim counter.
        foreach (string type in Enum.GetNames(typeof(QuestBaseType)))
        {
            QuestHelper.GetCurrentProgress(type, wallet.AccountStat);
            // Each type reads 1 after its own single claim; if the counters were shared, the
            // second type in the loop would already read 2.
            AxieSessionHelper.UpdateAccountQuestClaim(type);
            Assert.Equal(1, AxieSessionHelper.GetSequenceClaimByType(type));
        }
        // With no claim record at all, the count reads 0.
        wallet.AccountQuestClaim = null;
        Assert.Equal(0, AxieSessionHelper.GetSequenceClaimByType("BlessingStreak"));
    }

    [Fact]
    public void OffersHaveTimeWindowsAndDailyLimits()
    {
        long now = DateUtil.GetCurrentUnixTimestamp();
        long yesterday = now - 86400;
        OfferBaseObj open = new OfferBaseObj();
        OfferBaseObj window = new OfferBaseObj { startDate = now - 10, endDate = now + 10 };
        Assert.True(OfferHelper.IsValidOffer(open, now) && !OfferHelper.HasExpiry(open, now));
        Assert.True(OfferHelper.IsValidOffer(window, now) && OfferHelper.HasExpiry(window, now));
        // A start 10 seconds ahead is not valid yet, and an end equal to now is already past, so
        // the end bound is exclusive.
        Assert.False(OfferHelper.IsValidOffer(new OfferBaseObj { startDate = now + 10 }, now));
        Assert.False(OfferHelper.IsValidOffer(new OfferBaseObj { endDate = now }, now));

        // Purchases count up within the day and start again the next day.
        GameData.NewSession();
        // Purchases on the same day add up: 2 + 1 = 3.
        AxieSessionHelper.UpdateOfferPurchaseCount("o1", 2);
        AxieSessionHelper.UpdateOfferPurchaseCount("o1", 1);
        AccountOfferObj accountOffer = AxieSessionHelper.GetAccountWallet().AccountOffers.GetAccountOfferByOfferBaseId("o1");
        Assert.Equal(3, accountOffer.purchasedQuantity);
        Assert.Null(AxieSessionHelper.GetAccountWallet().AccountOffers.GetAccountOfferByOfferBaseId("o2"));

        // The shop node shows the limit and closes at it.
        ShopNodeController shopNode = LoadScene<ShopNodeController>((typeof(ShopNodeController), "shopController"));
        OfferBaseObj offer = new OfferBaseObj { id = "o1", type = "Shard", priceType = "Shard", shardQuantity = 100, price = 5, dailyLimit = 3 };
        shopNode.SetOffer(null, offer, accountOffer);
        Assert.Equal("Daily 3/3", shopNode.dailyLimitText.text);
        Assert.False(shopNode.rootButton.interactable);

        // Dating the last purchase to the day before makes today's count 0, so maxQuantity is 3 -
        // 0 = 3 and the button is enabled again.
        accountOffer.lastPurchasedDate = yesterday;
        shopNode.SetOffer(null, offer, accountOffer);
        Assert.Equal("Daily 0/3", shopNode.dailyLimitText.text);
        Assert.True(shopNode.rootButton.interactable);
        Assert.Equal(3, shopNode.maxQuantity);
        // A purchase after the day has turned starts from 1 instead of adding to the old 3.
        AxieSessionHelper.UpdateOfferPurchaseCount("o1", 1);
        Assert.Equal(1, accountOffer.purchasedQuantity);
    }

    [Fact]
    public void SettingsMissingOrUnreadableFallBackToDefaults()
    {
        GameData.NewSession();
        long now = DateUtil.GetCurrentUnixTimestamp();
        // Single quotes are turned into double quotes for JsonUtility, and Settings("") gives an
        // empty items list.
        SettingList Settings(string json) => JsonUtility.FromJson<SettingList>(("{'items':[" + json + "]}").Replace('\'', '"'));

        AxieSessionHelper.SetClientSettings(Settings("{'name':'MIN_VERSION','value':'120'},{'name':'MAINTENANCE','value':'on'}," +
            "{'name':'EVENT_START','value':'" + (now - 10) + "'},{'name':'EVENT_END','value':'" + (now + 10) + "'}"));
        Assert.Equal(120, AxieSessionHelper.GetClientMinVersion());
        Assert.Equal(99999, AxieSessionHelper.GetClientBaseVersion());
        // MAINTENANCE "on" is not a number, so the flag is 0; with no MAINTENANCE_MSG set, the
        // message is null.
        Assert.Equal(0, AxieSessionHelper.GetMaintenanceFlag());
        Assert.Null(AxieSessionHelper.GetMaintenanceMessage());
        Assert.True(AxieSessionHelper.ShouldDisplayEvent());

        // No settings: every client is below the min version, and there is no event.
        AxieSessionHelper.SetClientSettings(Settings(""));
        Assert.Equal(99999, AxieSessionHelper.GetClientMinVersion());
        Assert.Equal(-999, AxieSessionHelper.GetEventStart());
        Assert.False(AxieSessionHelper.ShouldDisplayEvent());

        // Formula settings: a missing or unreadable value is its default.
        AxieFormulaHelper.SetFormula(Settings("{'name':'ARENA_CHALLENGE_LIMIT','value':'7'},{'name':'BOSS_MODIFIER','value':'x'}"));
        // BOSS_MODIFIER "x" cannot be parsed and gives 1, and the absent speed scout gem cost
        // gives 10.
        Assert.Equal(7, AxieFormulaHelper.GetArenaChallengeLimit());
        Assert.Equal(1f, AxieFormulaHelper.GetBossModifier());
        Assert.Equal(10, AxieFormulaHelper.GetSpeedScoutGemCost());
        AxieFormulaHelper.SetFormula(null);
    }
}
