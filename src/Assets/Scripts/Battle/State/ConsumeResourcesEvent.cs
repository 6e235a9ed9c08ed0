// Spends a skill's requirement from the current player's resources.
public class ConsumeResourcesEvent : BattleEvent
{
    public BoardModifier requirement;
    public int playerIndex;

    public ConsumeResourcesEvent(BoardModifier requirement)
    {
        this.requirement = requirement;
    }

    public override bool StartEvent(AxieBattleController controller)
    {
        // The cost is taken from whichever player is current when the event runs, not when it was
        // created.
        PlayerState player = controller.battleState.currentPlayer;
        // The index is stored when the event runs, so the log names the player who paid.
        playerIndex = player.playerIndex;
        for (int i = 0; i < player.resources.Length; i++)
        {
            // Each resource is floored at 0, so a cost above what is held empties it. For example,
            // 2 held and 3 required leaves 0.
            player.resources[i] = UnityEngine.Mathf.Max(0, player.resources[i] - requirement.gemModifiers[i]);
        }
        player.RefreshSkillReady();
        status = BattleEventStatus.Completed;
        return true;
    }

    public override EventStateLog ConvertToEventStateLog()
    {
        EventStateLog log = new EventStateLog();
        log.type = BattleEventType.ConsumeResources.ToString();
        log.playerIndex = playerIndex;
        // The log holds the full requirement, not the amount actually removed.
        log.resources = requirement.gemModifiers;
        return log;
    }
}
