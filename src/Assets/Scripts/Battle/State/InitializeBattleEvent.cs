// Sets both teams up (stats, board, turn order, shields, modes) and starts the first turn.
public class InitializeBattleEvent : BattleEvent
{
    public override bool StartEvent(AxieBattleController controller)
    {
        // no turn has been played: the first NextAxie gives the turn to the fastest axie
        controller.battleState.currentPlayer = null;
        controller.battleState.InitializeBattle(controller.uiController);
        controller.battleState.NextAxie(controller.uiController);
        status = BattleEventStatus.Completed;
        return true;
    }
}
