/*
 * A spar arena battle runs from a scene built by StartSpar, which resets the engine, fills the
 * session and API helpers with the Data master data, six axies and two teams, and loads "Battle".
 * Tests then drive it either with Play, which taps for player 1 frame by frame until a condition
 * holds (BattleJobTests uses it too), or with Cast, which hands player 1 resources and casts at
 * once. Expected numbers are worked out again from the caster's and target's stats and compared
 * with the state and the turn's event log. StartSpar must run first in each test, because its
 * Engine.Reset clears whatever the last test left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A spar arena (no server): the default team (player 1, moved here through its input controller) against the
// account's arena defence team (player 2, played by its AI), in the "Battle" scene rooted at AxieBattleController.
public class BattleTests
{
    // Master data: three classes told apart by speed (morale above every speed: no dodge), one part each, at level 3
    // (spar arena raises parts to 3). bite: damage; mend: heal, lifesteal and a starting shield; spike: damage, and
    // sun gained when its team is hit (a trigger).
    const string Data = @"{
        axieBaseObjList: [
            {axieClass:'Beast', baseHealth:40, baseSpeed:50, baseSkill:40, baseMorale:70, baseAffinity:'Moon'},
            {axieClass:'Plant', baseHealth:40, baseSpeed:30, baseSkill:40, baseMorale:70, baseAffinity:'Star'},
            {axieClass:'Bird', baseHealth:40, baseSpeed:60, baseSkill:40, baseMorale:70, baseAffinity:'Sun'}],
        partBaseObjList: [{partId:'bite', partType:'Mouth', partClass:'Beast'}, {partId:'mend', partType:'Back', partClass:'Plant'},
            {partId:'spike', partType:'Horn', partClass:'Bird'}],
        axieSkillBaseObjList: [
            {partId:'bite', level:3, moonRequirement:4, activeSkillEffectBases:{items:[{activeEffectType:'Damage', factor:1}]}},
            {partId:'mend', level:3, starRequirement:4, activeSkillEffectBases:{items:[{activeEffectType:'Heal', factor:0.5},
                {activeEffectType:'StealHealth', factor:0.5}, {activeEffectType:'Shield', factor:0.3}]}},
            {partId:'spike', level:3, sunRequirement:4, activeSkillEffectBases:{items:[{activeEffectType:'Damage', factor:0.5}]},
                triggerSkillEffectBases:{items:[{triggerEventType:'ReceiveDamage', triggerEffectType:'GainSun', factor:2}]}}]}";

    // The lobby's state before it loads "Battle" for a spar arena.
    static AxieBattleController StartSpar()
    {
        // Reset comes first, then the scenes are registered, so LoadScene below has a Battle scene
        // to build.
        Engine.Reset();
        Scenes.Register();
        new GameObject("session").AddComponent<AxieSessionHelper>();
        new GameObject("api").AddComponent<APIHelper>();
        AxieDatabaseHelper.SetGetAllData(JsonConvert.DeserializeObject<GetAllResponseData>(Data));
        string[] classes = { "Beast", "Plant", "Bird" }, parts = { "bite", "mend", "spike" };
        // Ids 1 to 6 cycle through the classes: 1 and 4 Beast/bite, 2 and 5 Plant/mend, 3 and 6
        // Bird/spike.
        string axies = string.Join(",", Enumerable.Range(0, 6).Select(i => "{id:'" + (i + 1) + "', type:'" + classes[i % 3] + "', parts:[{id:'" + parts[i % 3] + "'}]}"));
        APIHelper.instance.getAccountWalletResponseWrapper = JsonConvert.DeserializeObject<GetAccountWalletResponseWrapper>("{response:{data:{getAccountWallet:"
            + "{id:'w', nickname:'me', accountWalletDefaultTeamId:'t1', ArenaProfile:{arenaProfileDefTeamId:'t2'}, AccountStat:{}, accountAxies:[" + axies + "]}}}}");
        AxieSessionHelper.SetAccountWallet(APIHelper.instance.getAccountWalletResponseWrapper.response.data.getAccountWallet);
        AxieSessionHelper.SetAxieList(APIHelper.GetAxieList());
        AxieSessionHelper.SetTeamList(new[] { "1,2,3", "4,5,6" }.Select((ids, i) => new TeamSetupObj { id = "t" + (i + 1), axieIds = ids,
            primalCoreIds = "null,null,null", metaIds = "null,null,null", configs = "null,null,null", skills = "null,null,null" }).ToList());
        AxieSessionHelper.SetSparArena();
        SceneManager.LoadScene("Battle");
        // The scene loads at the end of the frame, so a tenth of a second of frames runs before it
        // is searched.
        Engine.RunFor(0.1f);
        return Engine.FindComponent<AxieBattleController>();
    }

    // Player 1's taps while it has the turn (each after beforeTap, if given, has set the sides): a ready skill, else the
    // first move that matches.
    internal static void Play(AxieBattleController battle, Func<bool> done, Action<BattleState> beforeTap = null)
    {
        BattleState state = battle.battleState;
        AxieBattleInputController input = state.player1.inputController;
        // The 100000-frame cap stops a battle that never meets done; Play does not fail itself, so
        // callers assert.
        for (int frame = 0; frame < 100000 && !done(); frame++)
        {
            // Taps only while player 1 may act and nothing animates; other frames just run,
            // letting player 2's AI move.
            if (input.isActive && !state.isAnimating)
            {
                beforeTap?.Invoke(state);
                if (state.currentAxie.skillReady) input.CastSkill(state.currentAxie.axieIndex);
                else { int[] move = state.board.GetValidMoves()[0]; input.SwapGems(move[0], move[1]); }
            }
            Engine.RunFrame();
        }
    }

    // Player 1 casts its current axie's skill with the given resources; the cast and what it sets off play out.
    static int[] Cast(BattleState state, int[] resources)
    {
        // Cloned before the cast because the cost changes after a cast (the second costs half as
        // much again).
        int[] cost = (int[])state.currentAxie.realTimeSkillRequirement.gemModifiers.Clone();
        state.player1.resources = resources;
        // Resources are set straight and readiness refreshed, so the cast does not wait on matched
        // gems.
        state.player1.RefreshSkillReady();
        state.player1.inputController.CastSkill(state.currentAxie.axieIndex);
        Engine.RunFor(3f);
        return cost;
    }

    /// <summary>
    /// Only the current turn's events: each cast in a test reads what it set off in this turn.
    /// </summary>
    static List<EventStateLog> Events(BattleState state, string type) => state.currentTurnState.events.Where(e => e.type == type).ToList();

    [Fact]
    public void SparBattleRunsToItsEndAndItsLogConverts()
    {
        AxieBattleController battle = StartSpar();
        BattleState state = battle.battleState;
        Play(battle, () => battle.isEnded);

        Assert.Empty(Engine.Errors);
        Assert.True(battle.uiController.sparEndPanel.activeSelf);
        Assert.Single(new[] { state.player1, state.player2 }, p => p.currentHealth == 0);

        // Round trip through JsonUtility, so the checks below also show that the converted log
        // serializes.
        BattleStateHeader log = JsonUtility.FromJson<BattleStateHeader>(JsonUtility.ToJson(state.ConvertToStateData()));
        Assert.Equal("SparArena", log.type);
        Assert.Equal(state.turnStateLogs.Count, log.turns.Count);
        Assert.Equal(new[] { "1", "2", "3" }, log.player1.axies.Select(a => a.axieId));
        Assert.Equal(state.player2.currentHealth, log.player2.currentHealth);
        Assert.Contains(log.turns.SelectMany(t => t.events), e => e.type == "GainResources" && e.resources.Sum() > 0);
    }

    [Fact]
    public void TurnsGoByDescendingSpeedTiesByIdAndRoundsRaiseTheDamage()
    {
        AxieBattleController battle = StartSpar();
        BattleState state = battle.battleState;
        // Speeds 60 (Bird), 50 (Beast), 30 (Plant); equal speeds go by id, so 3 before 6, 1 before
        // 4 and 2 before 5.
        Assert.Equal(new[] { "3", "6", "1", "4", "2", "5" }, state.turnSequence.Select(a => a.axie.id));
        Assert.True(state.currentAxie.axie.id == "3" && state.player1.inputController.isActive && !state.player2.inputController.isActive);
        Play(battle, () => state.currentAxie.axie.id == "6");
        Assert.True(state.currentPlayer == state.player2 && state.player2.inputController.isActive && !state.player1.inputController.isActive);

        // Six turns give every axie one, so round 2 starts with axie 3 again and damage is 1.25
        // times as high.
        Play(battle, () => state.turnCount == 6);
        Assert.Equal("3", state.currentAxie.axie.id);
        Assert.Equal(2, state.roundCount);
        Assert.Equal(1.25f, state.damageModifier);
    }

    [Fact]
    public void MatchedGemsBecomeTheMoverResources()
    {
        AxieBattleController battle = StartSpar();
        BattleState state = battle.battleState;
        int[] move = state.board.GetValidMoves()[0];
        state.player1.inputController.SwapGems(move[0], move[1]);
        Play(battle, () => state.currentPlayer == state.player2);

        int[] stats = state.board.gemStats;
        // Index 4 is the combo count and indexes 0 to 2 moon, star and sun.
        Assert.True(stats[4] >= 1);
        Assert.Equal(stats.Take(3), state.player1.resources); // moon, star, sun matched, all in the mover's turn
        Assert.Equal(stats[4], state.player1.playerComboStreak);
        List<EventStateLog> gains = state.turnStateLogs[0].events.Where(e => e.type == "GainResources").ToList(); // the turn's log
        Assert.Equal(state.player1.resources, Enumerable.Range(0, 3).Select(i => gains.Sum(e => e.resources[i])));
    }

    [Fact]
    public void SkillCastsSpendTheirCostAndHitThroughShieldAndDefenceTriggeringOncePerTurn()
    {
        AxieBattleController battle = StartSpar();
        BattleState state = battle.battleState;
        PlayerState target = state.player2;
        AxieState caster = state.currentAxie; // spike: damage 0.5
        int shield = target.currentShield, health = target.currentHealth;
        Assert.True(shield > 0);

        int[] cost = Cast(state, new[] { 0, 0, 20 });
        EventStateLog hit = Events(state, "SkillCastEvent").Single();
        // Each step is rounded before the next: damage power times 1, times spike's 0.5, times the
        // critical multiplier on a critical hit; with power 50 and no critical, 50 gives 25.
        int damage = Mathf.RoundToInt(Mathf.RoundToInt(Mathf.RoundToInt(caster.damagePower * 1f) * 0.5f) * (hit.isCritical ? PlayerState.CRITICAL_MULTIPLIER : 1f));
        Assert.Equal(Mathf.RoundToInt(damage * (1f - target.totalDefenseFactor)), hit.damage);
        Assert.True(hit.damage > shield);
        Assert.Equal(0, target.currentShield);
        // The hit empties the shield first and only the rest comes off health.
        Assert.Equal(health - (hit.damage - shield), target.currentHealth);
        Assert.Equal(20 - cost[2], state.player1.resources[2]);

        // a second cast costs half as much again; the defenders' trigger (sun when hit) has fired for this turn
        int[] second = Cast(state, new[] { 0, 0, 20 });
        // Half as much again, rounded: a cost of 4 becomes 6.
        Assert.Equal(Mathf.RoundToInt(cost[2] * 1.5f), second[2]);
        Assert.Equal(20 - second[2], state.player1.resources[2]);
        // Two hits but one trigger event in this turn, giving the target 2 sun from the factor of
        // 2.
        Assert.Single(Events(state, "TriggerActionEvent"));
        Assert.Equal(2, target.resources[2]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HealAndLifestealRestoreTheCasterAndShieldIt()
    {
        AxieBattleController battle = StartSpar();
        BattleState state = battle.battleState;
        PlayerState player = state.player1, target = state.player2;
        // Waits until axie 2 (mend) has player 1's turn and taps are taken.
        Play(battle, () => state.currentAxie.axie.id == "2" && player.inputController.isActive && !state.isAnimating);
        AxieState caster = state.currentAxie; // mend: heal 0.5, lifesteal 0.5, shield 0.3
        // Half health leaves room, so neither heal nor lifesteal is held back by the maximum.
        player.currentHealth = player.maxHealth / 2;
        int shield = player.currentShield, targetHealth = target.currentHealth;

        Cast(state, new[] { 0, 20, 0 });
        int heal = Mathf.RoundToInt(caster.healingPower * 1f * 0.5f);
        // Lifesteal scales with the round's damage modifier; the heal above does not.
        int steal = Mathf.RoundToInt(FormulaHelper.GetStealHealthPower(caster.damagePower, caster.healingPower) * 0.5f * state.damageModifier);
        Assert.Equal(player.maxHealth / 2 + steal + heal, player.currentHealth);
        Assert.Equal(targetHealth - steal, target.currentHealth);
        Assert.Equal(shield + Mathf.RoundToInt(caster.shieldingPower * 1f * 0.3f), player.currentShield);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APlayerAtZeroHealthLosesAndTheBattleStops()
    {
        AxieBattleController battle = StartSpar();
        BattleState state = battle.battleState;
        // One hit point and no shield, so the cast ends the battle.
        state.player2.currentHealth = 1;
        state.player2.currentShield = 0;
        Cast(state, new[] { 0, 0, 20 });

        Assert.True(battle.isEnded && state.board.isEnded && battle.uiController.sparEndPanel.activeSelf);
        // Player 1 is untouched, as it acts first and is never hit.
        Assert.True(state.player2.currentHealth == 0 && state.player1.currentHealth == state.player1.maxHealth);
        Assert.False(state.player1.inputController.isActive || state.player2.inputController.isActive);
        Engine.RunFor(5f);
        // Five more seconds pass and the turn count stays 0.
        Assert.Equal(0, state.turnCount); // nobody moves on
        Assert.Empty(Engine.Errors);
    }
}
