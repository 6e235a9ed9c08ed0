// Ends the current axie's turn: its player's EndTurn triggers run first, then the next axie in the sequence acts.
public class EndTurnEvent : BattleEvent
{
    public override bool StartEvent(AxieBattleController controller)
    {
        BattleState battleState = controller.battleState;
        BattleEventHelper.EnqueueImmediateEvent(new TriggerEvent(TriggerEventType.EndTurn, battleState.currentPlayer, battleState.targetPlayer));
        status = BattleEventStatus.Progressing;
        return false;
    }

    public override bool ProgressEvent(AxieBattleController controller)
    {
        if (!controller.isEnded)
        {
            controller.battleState.NextAxie(controller.uiController);
            controller.battleState.isAnimating = false;
        }
        status = BattleEventStatus.Completed;
        return true;
    }
}
