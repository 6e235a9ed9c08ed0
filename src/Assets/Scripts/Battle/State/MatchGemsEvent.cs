// Resolves the matches on the board after a move: matched moon, star and sun gems become the current player's
// resources, matched power gems fire the current axie's primal core; then the board refills and is checked again
// (a cascade adds to the combo). With no match left the turn ends.
public class MatchGemsEvent : BattleEvent
{
    public const float DEFAULT_PRIMAL_DAMAGE = 0.3f;
    public int[] matched;
    public int combo;
    public int playerIndex;

    public override bool StartEvent(AxieBattleController controller)
    {
        if (controller.isEnded)
        {
            status = BattleEventStatus.Completed;
            return true;
        }

        BattleState battleState = controller.battleState;
        matched = battleState.board.ResolveMatches(out combo);
        if (combo == 0)
        {
            // queued behind the completed matches of this move, so that they are logged in this turn
            BattleEventHelper.EnqueueEvent(new EndTurnEvent());
            status = BattleEventStatus.Completed;
            return true;
        }

        PlayerState player = battleState.currentPlayer;
        playerIndex = player.playerIndex;
        battleState.AddCombo(combo);
        controller.uiController.RefreshCombo();
        player.GainResources(new BoardModifier(matched[0], matched[1], matched[2], 0), true);
        controller.battleTimer.StartTimer(TimerConstants.SHORT_BATTLE_EVENT_DURATION);
        status = BattleEventStatus.Progressing;
        return false;
    }

    public override bool ProgressEvent(AxieBattleController controller)
    {
        if (controller.battleTimer.running)
        {
            return false;
        }

        // queued at the front in reverse: the break triggers and the power gems' action run first, then the refill and the next check
        BattleState battleState = controller.battleState;
        BattleEventHelper.EnqueueImmediateEvent(new MatchGemsEvent());
        BattleEventHelper.EnqueueImmediateEvent(new SpawnGemsEvent());
        if (matched[3] > 0)
        {
            BattleEventHelper.EnqueueImmediateEvent(new BattleActionEvent(PowerGemResult(battleState, matched[3]), battleState.currentPlayer, battleState.targetPlayer));
        }
        BattleActionEvent.TriggerBreaks(matched, battleState.currentPlayer, battleState.targetPlayer);
        status = BattleEventStatus.Completed;
        return true;
    }

    static BattleActionResult PowerGemResult(BattleState battleState, int count)
    {
        AxieState axieState = battleState.currentAxie;
        if (axieState.axie.primalCore != null && axieState.axie.primalCore.primalCoreObj != null)
        {
            return axieState.CalculatePrimalEffectResult(count, battleState.targetPlayer, axieState.accuracyFactor, axieState.criticalFactor, battleState.damageModifier);
        }
        // no primal core: the default effect the battle screen shows, Damage 0.3
        int damage = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.RoundToInt(axieState.damagePower * (1f + axieState.GetDamageIncrease())) * DEFAULT_PRIMAL_DAMAGE * count);
        return battleState.targetPlayer.CalculateReceiveDamage(damage, axieState.accuracyFactor, axieState.criticalFactor, battleState.damageModifier);
    }

    public override EventStateLog ConvertToEventStateLog()
    {
        if (combo == 0)
        {
            return null;
        }
        EventStateLog log = new EventStateLog();
        log.type = BattleEventType.GainResources.ToString();
        log.playerIndex = playerIndex;
        log.resources = matched;
        return log;
    }
}
