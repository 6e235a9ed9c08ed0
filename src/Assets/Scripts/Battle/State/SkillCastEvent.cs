/*
 * Plays the caster's attack animation when it has a mixer and starts the battle timer. While the
 * timer runs, ProgressEvent returns false. Afterwards it ends the skill cast on the battle state
 * and applies the result fixed when the cast was queued.
 */
using UnityEngine;

// A skill cast: the caster attacks, then after the event's duration its result is applied.
public class SkillCastEvent : BattleActionEvent
{
    public AxieState caster;

    public SkillCastEvent(AxieState caster, BattleActionResult result, PlayerState sourcePlayer, PlayerState targetPlayer) : base(result, sourcePlayer, targetPlayer)
    {
        this.caster = caster;
    }

    public override bool StartEvent(AxieBattleController controller)
    {
        if (caster.mixerController != null)
        {
            caster.mixerController.PlayAttack();
        }
        controller.battleTimer.StartTimer(TimerConstants.BATTLE_EVENT_DURATION);
        status = BattleEventStatus.Progressing;
        return false;
    }

    public override bool ProgressEvent(AxieBattleController controller)
    {
        if (controller.battleTimer.running)
        {
            return false;
        }
        // If the battle ended during the wait, the result is skipped, but the event still
        // completes.
        if (!controller.isEnded)
        {
            controller.battleState.EndSkillCast();
            ApplyResult(controller);
        }
        status = BattleEventStatus.Completed;
        return true;
    }
}
