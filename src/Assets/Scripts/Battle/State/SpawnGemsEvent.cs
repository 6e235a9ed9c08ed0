// Fills the empty cells of the board; a board left without a move is spawned anew.
public class SpawnGemsEvent : BattleEvent
{
    public override bool StartEvent(AxieBattleController controller)
    {
        BoardState board = controller.battleState.board;
        board.SpawnGems();
        if (!board.HasValidMove())
        {
            board.ClearGems();
            board.SpawnGems();
        }
        status = BattleEventStatus.Completed;
        return true;
    }
}
