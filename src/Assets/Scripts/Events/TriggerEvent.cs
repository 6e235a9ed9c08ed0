/*
 * Scans the source player's axies for skill parts whose trigger effects match this event's type,
 * puts each matching part on cooldown, and computes one combined result per axie that fired.
 * StartEvent does the scan and starts the battle timer. ProgressEvent waits for that timer to
 * stop, then enqueues a TriggerActionEvent for each result. Both methods complete at once if the
 * battle has already ended.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TriggerEvent : BattleEvent
{
    public TriggerEventType triggerEventType;
    public PlayerState sourcePlayerState;
    public PlayerState targetPlayerState;
    public List<BattleActionResult> triggerActionResults;
    /// <summary>
    /// Seconds the battle timer runs between showing the trigger label and enqueuing the results.
    /// </summary>
    public float delay = TimerConstants.SHORT_BATTLE_EVENT_DURATION;

    public TriggerEvent(TriggerEventType eventType, PlayerState sourcePlayer, PlayerState targetPlayer)
    {
        triggerEventType = eventType;
        sourcePlayerState = sourcePlayer;
        targetPlayerState = targetPlayer;
    }

    public override bool StartEvent(AxieBattleController controller)
    {
        if (controller.isEnded)
        {
            status = BattleEventStatus.Completed;
            return true;
        }

        var hasTrigger = false;
        // Rebuilt on every start; ProgressEvent later reads this list once the timer stops.
        triggerActionResults = new List<BattleActionResult>();

        foreach (var axieState in sourcePlayerState.axies)
        {
            if (!axieState.hasAxie) continue;
            var parts = axieState.axie.parts;
            var allTriggeredEffects = new List<TriggerSkillEffectBase>();
            foreach (var part in parts)
            {
                // A part already on cooldown is skipped, so it fires at most once until the flag
                // is cleared.
                if (part.axieSkill.onCooldown) continue;
                var triggerEffects = part.GetAxieSkillBase(axieState.axie.isMonster).triggerEffects;
                foreach (var effect in triggerEffects)
                {
                    var triggered = TriggerEvaluateHelper.EvaluateTrigger(triggerEventType, effect);
                    if (triggered)
                    {
                        // The cooldown is set at the first match, but the part's other effects are
                        // still checked in this loop and can also be added.
                        part.axieSkill.onCooldown = true;
                        if (axieState.hasAxie && axieState.mixerController != null)
                            axieState.mixerController.PlayAttack();
                        allTriggeredEffects.Add(effect);
                    }
                }
            }

            // Effects from all of one axie's parts become a single result, so two firing parts
            // give one entry, not two.
            if (allTriggeredEffects.Count > 0)
            {
                var triggerActionResult = axieState.CalculateTriggerEventResult(
                    allTriggeredEffects,
                    sourcePlayerState,
                    targetPlayerState,
                    controller.battleState.damageModifier);
                triggerActionResults.Add(triggerActionResult);
                hasTrigger = true;
            }
        }

        if (hasTrigger)
        {
            controller.uiController.DisplayAction("TRIGGER", sourcePlayerState);
            controller.battleTimer.StartTimer(delay);
            status = BattleEventStatus.Progressing;
            // Returning false keeps the event in progress so ProgressEvent is polled.
            return false;
        }
        else
        {
            status = BattleEventStatus.Completed;
            return true;
        }
    }

    public override bool ProgressEvent(AxieBattleController controller)
    {
        if (controller.isEnded)
        {
            status = BattleEventStatus.Completed;
            return true;
        }

        // Results are enqueued only after the delay timer has stopped.
        if (!controller.battleTimer.running)
        {
            foreach (var triggerActionResult in triggerActionResults)
            {
                BattleEventHelper.EnqueueImmediateEvent(new TriggerActionEvent(triggerActionResult, sourcePlayerState, targetPlayerState));
            }
            status = BattleEventStatus.Completed;
            return true;
        }
        return false;
    }
}
