// Sets both teams up (stats, board, turn order, shields, modes) and starts the first turn.
public class InitializeBattleEvent : BattleEvent
{
    public override bool StartEvent(AxieBattleController controller)
    {
        // no turn has been played: the first NextAxie gives the turn to the fastest axie
        controller.battleState.currentPlayer = null;
        // the first round is round 1 (NextRound's damage ramp: 1 + 0.25 per round after the first)
        controller.battleState.roundCount = 1;
        controller.battleState.InitializeBattle(controller.uiController);
        controller.battleState.NextAxie(controller.uiController);
        status = BattleEventStatus.Completed;
        return true;
    }
}
