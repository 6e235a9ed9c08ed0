/*
 * Holds the live state of a two-player battle as a Unity component and drives its turn loop.
 * SetGameModes must run before InitializeBattle, which sets up both players, the board, the
 * speed-ordered turn sequence, starting shields and start-of-battle modes. Each NextAxie call
 * closes the previous turn log and advances the index through NextTurnIndex, which wraps around
 * and calls NextRound to scale damage and apply per-round modes. It then gives input to the acting
 * axie's player and opens a new log. ConvertToStateData packs the players, the board gem data and
 * the collected turn logs into a BattleStateHeader.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleState : MonoBehaviour
{
    public BattleStatus status;
    public PlayerState currentPlayer;
    public PlayerState targetPlayer;
    public AxieState currentAxie;
    public List<AxieState> turnSequence;

    public BoardState board;
    public PlayerState player1;
    public PlayerState player2;
    
    /// <summary>
    /// Set to true by InitiateSkillCast and back to false by EndSkillCast.
    /// </summary>
    public bool isAnimating;

    public int roundCount;
    public int turnCount;

    public string type = "WildHunt";

    /// <summary>
    /// Recomputed in every NextRound as base plus per-turn times (round minus one). With the
    /// defaults, round 3 gives 1 + 0.25 × 2 = 1.5.
    /// </summary>
    public float damageModifier = 1f;
    
    /// <summary>
    /// Position of the acting axie in turnSequence. It wraps to 0 at the end of each pass.
    /// </summary>
    public int turnSequenceIndex;
    /// <summary>
    /// Counts combos within the current axie's turn only, because NextAxie resets it every turn.
    /// </summary>
    public int comboCounter;
    public bool isEnded = false;

    /// <summary>
    /// Null between LogEndTurn and the next LogStartTurn. LogTurnEvent drops any events that arrive
    /// during that gap.
    /// </summary>
    public TurnStateLog currentTurnState;

    public List<TurnStateLog> turnStateLogs;

    public float baseDamageModifier = 1f;
    public float damageModifierPerTurn = 0.25f;
    public int powerBlockModifierPerTurn = 5;
    /// <summary>
    /// With the defaults, power block modifiers are added in rounds 1 through 20 and not after
    /// that.
    /// </summary>
    public int maxPowerBlockModifierTurns = 20;

    public List<ModeBaseObj> gameModes;

    /// <summary>
    /// Passes the same mode list on to the board and both players. InitializeGameModes and
    /// ExecuteNextRoundEffects read this field, so it must be set first.
    /// </summary>
    public void SetGameModes(List<ModeBaseObj> gameModes)
    {
        this.gameModes = gameModes;
        board.SetGameModes(gameModes);
        player1.SetGameModes(gameModes);
        player2.SetGameModes(gameModes);
    }

    /// <summary>
    /// Takes only the occupied slots, player1's before player2's, then orders them by finalSpeed,
    /// fastest first.
    /// </summary>
    public void InitializeTurnSequence(){
        turnSequence = new List<AxieState>();

        for (int i=0; i< player1.axies.Count; i++)
        {
            var axie = player1.axies[i];
            if(axie.hasAxie){
                turnSequence.Add(axie);
            }
        }

        for (int i=0; i< player2.axies.Count; i++)
        {
            var axie = player2.axies[i];
            if(axie.hasAxie){
                turnSequence.Add(axie);
            }
        }

        turnSequence.Sort(delegate(AxieState x, AxieState y)
        {
            // Comparing y with x, rather than x with y, gives descending speed order.
            int result = y.finalSpeed.CompareTo(x.finalSpeed);
            // Breaks speed ties by numeric axie id, smallest first, and treats an id that does not
            // parse as 1. For example, two axies at speed 50 with ids "12" and "7" order "7"
            // first. List.Sort is not stable, so equal ids keep no guaranteed order.
            if(result == 0){
                int xId;
                if(!int.TryParse(x.axie.id, out xId)){
                    xId = 1;
                }
                int yId;
                if(!int.TryParse(y.axie.id, out yId)){
                    yId = 1;
                }
                result = xId.CompareTo(yId);
            }
            return result;
        });
    }

    public void ResetComboCounter(){
        comboCounter = 0;
    }

    /// <summary>
    /// Adds to the running count and raises the player's playerComboStreak whenever the count
    /// passes it. The streak is never lowered here.
    /// </summary>
    public void AddCombo(int comboCount){
        comboCounter += comboCount;
        if(currentPlayer.playerComboStreak < comboCounter){
            currentPlayer.playerComboStreak = comboCounter;
        }
    }

    /// <summary>
    /// Called from NextTurnIndex each time the turn sequence wraps around.
    /// </summary>
    public void NextRound(){
        roundCount++;
        damageModifier = baseDamageModifier + (damageModifierPerTurn * (roundCount - 1));
        if(roundCount <= maxPowerBlockModifierTurns){
            board.AddPowerBlockModifiers(powerBlockModifierPerTurn);
        }

        ExecuteNextRoundEffects();
    }

    /// <summary>
    /// Each active mode is applied equally to both players.
    /// </summary>
    public void ExecuteNextRoundEffects()
    {
        if (ModeHelper.HasMode(gameModes, ModeType.Nullshield))
        {
            var nullShieldFactor = ModeHelper.GetModeFactor(gameModes, ModeType.Nullshield);
            player1.RemoveShield(nullShieldFactor);
            player2.RemoveShield(nullShieldFactor);
        }

        if (ModeHelper.HasMode(gameModes, ModeType.Bloodmoon))
        {
            // The reduction grows each round. For example, a factor of 0.1 in round 4 gives 0.3,
            // so the max health factor becomes 0.7.
            var bloodMoonFactor = ModeHelper.GetModeFactor(gameModes, ModeType.Bloodmoon) * (roundCount - 1);
            var newMaxHealthFactor = 1.0f - bloodMoonFactor;
            player1.SetMaxHealthFactor(newMaxHealthFactor);
            player2.SetMaxHealthFactor(newMaxHealthFactor);
        }

        if (ModeHelper.HasMode(gameModes, ModeType.ManaVoid))
        {
            var manaVoidFactor = ModeHelper.GetModeFactor(gameModes, ModeType.ManaVoid);
            player1.ManaVoid(manaVoidFactor);
            player2.ManaVoid(manaVoidFactor);
        }

        if (ModeHelper.HasMode(gameModes, ModeType.ManaSwap))
        {
            // Both players' first three resources are captured before either swap call. This means
            // player2's call still sees player1's values from before its own swap. The fourth gem
            // slot is set to 0.
            var p1Resources = new BoardModifier(player1.resources[0], player1.resources[1], player1.resources[2], 0);
            var p2Resources = new BoardModifier(player2.resources[0], player2.resources[1], player2.resources[2], 0);

            player1.ManaSwap(p2Resources, p1Resources);
            player2.ManaSwap(p1Resources, p2Resources);
        }
    }

    /// <summary>
    /// Builds each player's axies with the opponent's passive enemy debuffs. Clearing
    /// currentTurnState means the first NextAxie call's LogEndTurn records nothing.
    /// </summary>
    public void InitializeBattle(AxieBattleUIController uiController){
        currentTurnState = null;
        turnStateLogs = new List<TurnStateLog>();

        // Set before any logging, because LogStartTurn stores playerIndex.
        player1.playerIndex = 1;
        player2.playerIndex = 2;
        
        player1.InitializeAxies(player2.GetPassiveEnemyDebuffModifiers());
        player2.InitializeAxies(player1.GetPassiveEnemyDebuffModifiers());
        board.SetupBoardModifiers();

        InitializeTurnSequence();
        uiController.InitializeTurnDisplay(turnSequence);
        InitializeShield();
        InitializeGameModes();
        // Resets the five gem counters that ConvertToStateData later reports.
        board.gemStats = new int[] {0, 0, 0, 0, 0};
    }

    public void InitializeGameModes()
    {
        if(ModeHelper.HasMode(gameModes, ModeType.Headstrong)){
            // The factor is truncated to an int and granted to the first three gem slots, with
            // none added to the fourth.
            var headStrongFactor = (int)ModeHelper.GetModeFactor(gameModes, ModeType.Headstrong);
            var resourceToGain = new BoardModifier();
            resourceToGain.gemModifiers = new int[] {headStrongFactor, headStrongFactor, headStrongFactor, 0};
            player1.GainResources(resourceToGain, false);
            player2.GainResources(resourceToGain, false);
        }

        if(ModeHelper.HasMode(gameModes, ModeType.Weakstart)){
            var weakStartFactor = ModeHelper.GetModeFactor(gameModes, ModeType.Weakstart);
            player1.SetCurrentHealth(weakStartFactor);
            player2.SetCurrentHealth(weakStartFactor);
        }
    }

    /// <summary>
    /// Adds up CalculateShieldEffect(1f) over each player's occupied slots. A player gains a shield
    /// only if their total is positive.
    /// </summary>
    public void InitializeShield(){
        // player1
        var p1Shield = 0;
        var p2Shield = 0;
        var p1Axies = player1.axies;
        for (int i=0; i< p1Axies.Count; i++)
        {
            if(!p1Axies[i].hasAxie) continue;
            var result = p1Axies[i].CalculateShieldEffect(1f);
            p1Shield += result.shieldAmount;
        }

        // player 2
        var p2Axies = player2.axies;
        for (int i=0; i< p2Axies.Count; i++)
        {
            if(!p2Axies[i].hasAxie) continue;
            var result = p2Axies[i].CalculateShieldEffect(1f);
            p2Shield += result.shieldAmount;
        }

        if(p1Shield > 0){
            player1.GainShield(p1Shield);
        }

        if(p2Shield > 0){
            player2.GainShield(p2Shield);
        }
    }

    /// <summary>
    /// turnCount rises on every turn, while the index wraps. For example, with 4 axies, index 3
    /// becomes 4, resets to 0 and starts a new round.
    /// </summary>
    public int NextTurnIndex(){
        turnCount++;
        turnSequenceIndex++;
        if(turnSequenceIndex >= turnSequence.Count){
            turnSequenceIndex = 0; 
            NextRound();
        }
        return turnSequenceIndex;
    }

    public void NextAxie(AxieBattleUIController uiController){
        LogEndTurn();

        // currentPlayer is still unset on the very first call, so the axie at the current index
        // acts without the index advancing.
        if(currentPlayer != null){
            NextTurnIndex();
        } 
        
        uiController.SetCurrentTurnIndicator(turnSequenceIndex);

        currentAxie = turnSequence[turnSequenceIndex];
        var nextPlayer = currentAxie.playerState;

        uiController.SetAxieTurnIndicator(currentAxie);

        // Any axie whose player is not player1 is treated as player2's. Only the acting side keeps
        // input.
        if(player1.Equals(nextPlayer)){
            player1.inputController.SetActive(true);
            player2.inputController.SetActive(false);
            currentPlayer = player1;
            targetPlayer = player2;
        } else {
            player1.inputController.SetActive(false);
            player2.inputController.SetActive(true);
            currentPlayer = player2;
            targetPlayer = player1;
        }

        // Skill state is refreshed for both players on every turn change, not just for the acting
        // one.
        player1.ResetSkill();
        player2.ResetSkill();
        player1.ResetSkillCastCount();
        player2.ResetSkillCastCount();
        player1.RefreshSkillReady();
        player2.RefreshSkillReady();

        ResetComboCounter();

        // Runs after currentPlayer is assigned, because the log records its playerIndex.
        LogStartTurn();
    }

    /// <summary>
    /// Combines both players' passive board modifiers into a new BoardModifier.
    /// </summary>
    public BoardModifier GetPassiveBoardModifiers(){
        BoardModifier passiveModifiers = new BoardModifier();
        passiveModifiers.MergeModifier( player1.GetPassiveBoardModifiers());
        passiveModifiers.MergeModifier( player2.GetPassiveBoardModifiers());

        return passiveModifiers;
    }

    /// <summary>
    /// Both inputs are turned off before the resource check. Resources are queued for consumption
    /// and the cast is handed to currentPlayer only when the axie's player has enough.
    /// </summary>
    public void InitiateSkillCast(AxieState axieState)
    {
        player2.inputController.SetActive(false);
        player1.inputController.SetActive(false);
        isAnimating = true;
        
        if(axieState.VerifyResourceRequired(axieState.playerState.resources))
        {
            BattleEventHelper.EnqueueEvent(new ConsumeResourcesEvent(axieState.realTimeSkillRequirement));
            currentPlayer.InitiateSkillCast(axieState);
        }
    }

    /// <summary>
    /// Gives input back to the acting player only.
    /// </summary>
    public void EndSkillCast(){
        currentPlayer.inputController.SetActive(true);
        targetPlayer.inputController.SetActive(false);
        isAnimating = false;
    }

    public void LogStartTurn(){
        currentTurnState = new TurnStateLog();
        currentTurnState.turnCount = turnCount;
        currentTurnState.roundCount = roundCount;
        currentTurnState.playerTurn = currentPlayer.playerIndex;
        currentTurnState.axieTurn = turnSequenceIndex;
        // Each summary is laid out as health, shield, then resources 0, 1 and 2.
        currentTurnState.player1StartSummary = new int[] {player1.currentHealth, player1.currentShield, player1.resources[0], player1.resources[1], player1.resources[2]};
        currentTurnState.player2StartSummary = new int[] {player2.currentHealth, player2.currentShield, player2.resources[0], player2.resources[1], player2.resources[2]};
    }

    public void LogTurnEvent(EventStateLog eventStateLog){
        if(currentTurnState != null){
            // The events list is created on the first event of a turn.
            if(currentTurnState.events == null){
                currentTurnState.events = new List<EventStateLog>();
            }
            currentTurnState.events.Add(eventStateLog);
        }
    }

    public void LogEndTurn(){
        if(currentTurnState != null){
            currentTurnState.player1EndSummary = new int[] {player1.currentHealth, player1.currentShield, player1.resources[0], player1.resources[1], player1.resources[2]};
            currentTurnState.player2EndSummary = new int[] {player2.currentHealth, player2.currentShield, player2.resources[0], player2.resources[1], player2.resources[2]};
            turnStateLogs.Add(currentTurnState);
            // Clearing the log after adding it makes a second call a no-op, so a turn is never
            // added twice.
            currentTurnState = null;
        }
    }

    public BattleStateHeader ConvertToStateData(){
        BattleStateHeader data = new BattleStateHeader();
        data.type = type;
        data.player1 = player1.ConvertToStateData();
        data.player2 = player2.ConvertToStateData();
        // Arrays and lists are reference types, so gemStats and turns share the live board array
        // and log list.
        data.gemStats = board.gemStats;
        var modifier = board.boardModifier;
        // Only the first four gem modifiers are copied in as probabilities.
        data.gemProbability = new int[] {modifier.gemModifiers[0], modifier.gemModifiers[1], modifier.gemModifiers[2], modifier.gemModifiers[3]};
        data.turns = turnStateLogs;
        return data;
    }
}
