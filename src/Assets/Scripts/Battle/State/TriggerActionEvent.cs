// The result of a fired trigger, applied like any other action.
public class TriggerActionEvent : BattleActionEvent
{
    public TriggerActionEvent(BattleActionResult result, PlayerState sourcePlayer, PlayerState targetPlayer) : base(result, sourcePlayer, targetPlayer)
    {
    }
}
