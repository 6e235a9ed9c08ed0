/// <summary>
/// Contract for a battle event that a controller starts, advances and ends.
/// </summary>
public interface BattleEventBase
{
    bool StartEvent(AxieBattleController controller);
    bool ProgressEvent(AxieBattleController controller);
    void EndEvent(AxieBattleController controller);
}
