// Queued once the server has answered the end of the battle: shows the end screen.
public class BattleEndGameEvent : BattleEvent
{
    public override bool StartEvent(AxieBattleController controller)
    {
        controller.battleState.isEnded = true;
        controller.battleState.status = BattleStatus.End;
        controller.EndGame();
        status = BattleEventStatus.Completed;
        return true;
    }
}
