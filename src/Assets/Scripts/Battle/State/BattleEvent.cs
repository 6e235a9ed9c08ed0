// One step of the battle, run by AxieBattleController.Update from its event queue:
// Pending -> StartEvent, Progressing -> ProgressEvent, Completed -> logged and removed.
public abstract class BattleEvent : BattleEventBase
{
    public BattleEventStatus status = BattleEventStatus.Pending;

    public virtual bool StartEvent(AxieBattleController controller)
    {
        status = BattleEventStatus.Completed;
        return true;
    }

    public virtual bool ProgressEvent(AxieBattleController controller)
    {
        status = BattleEventStatus.Completed;
        return true;
    }

    public virtual void EndEvent(AxieBattleController controller)
    {
        status = BattleEventStatus.Completed;
    }

    public virtual EventStateLog ConvertToEventStateLog()
    {
        return null;
    }
}
