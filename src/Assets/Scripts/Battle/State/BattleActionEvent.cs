/*
 * A battle event that applies one BattleActionResult in a single step. StartEvent completes at
 * once and applies the result only if the battle has not ended. ApplyResult works in a fixed
 * order: shield break, dodge or damage, life steal, heal, shield, resource gains, destroys,
 * conversions, steals, then board breaks. Each effect changes the two PlayerStates and enqueues an
 * immediate TriggerEvent. After that it refreshes skill readiness and checks both players' health.
 * ConvertToEventStateLog records the main numbers.
 */
using UnityEngine;

// Applies a BattleActionResult of the source player against the target player (a power gem's effect here;
// skill casts and triggers derive from it), queues the triggers it sets off and ends the battle at zero health.
public class BattleActionEvent : BattleEvent
{
    public BattleActionResult result;
    public PlayerState sourcePlayer;
    public PlayerState targetPlayer;

    public BattleActionEvent(BattleActionResult result, PlayerState sourcePlayer, PlayerState targetPlayer)
    {
        this.result = result;
        this.sourcePlayer = sourcePlayer;
        this.targetPlayer = targetPlayer;
    }

    public override bool StartEvent(AxieBattleController controller)
    {
        // An ended battle still completes the event, so the queue moves on without applying
        // anything.
        if (!controller.isEnded)
        {
            ApplyResult(controller);
        }
        status = BattleEventStatus.Completed;
        return true;
    }

    public void ApplyResult(AxieBattleController controller)
    {
        AxieBattleUIController ui = controller.uiController;

        // A shield break counts only while the target has shield. It runs before damage, so the
        // shield it removes no longer absorbs this hit.
        if (result.breakShieldFactor > 0f && targetPlayer.currentShield > 0)
        {
            targetPlayer.RemoveShield(result.breakShieldFactor);
            Trigger(TriggerEventType.BreakShield, sourcePlayer, targetPlayer);
            Trigger(TriggerEventType.ReceiveShieldBreak, targetPlayer, sourcePlayer);
        }

        // A dodge skips the damage and its triggers. The shield break above and the steal, heal,
        // shield and resource effects below still apply.
        if (result.isDodged)
        {
            ui.DisplayAction("DODGE", targetPlayer);
            Trigger(TriggerEventType.Dodge, targetPlayer, sourcePlayer);
        }
        else if (result.damage > 0)
        {
            // defence applies here, after the Assassin perk has set ignoreDefense
            result.damage = Mathf.RoundToInt(result.damage * (1f - result.defenseFactor * (1f - Mathf.Clamp01(result.ignoreDefense))));
            // Damage after defence goes to the shield first, and the rest goes to health, which
            // stops at 0. For example, 100 damage with defenseFactor 0.3 and ignoreDefense 0.5
            // becomes 85. Against 20 shield, the shield drops to 0 and health loses 65.
            int shieldDamage = Mathf.Min(targetPlayer.currentShield, result.damage);
            targetPlayer.currentShield -= shieldDamage;
            targetPlayer.currentHealth = Mathf.Max(0, targetPlayer.currentHealth - (result.damage - shieldDamage));
            // isCritical changes no number here. It only shows the text and adds the DealCritical
            // trigger.
            if (result.isCritical)
            {
                ui.DisplayAction("CRITICAL", sourcePlayer);
                Trigger(TriggerEventType.DealCritical, sourcePlayer, targetPlayer);
            }
            Trigger(TriggerEventType.Attack, sourcePlayer, targetPlayer);
            Trigger(TriggerEventType.ReceiveDamage, targetPlayer, sourcePlayer);
        }

        // Life steal ignores both dodge and shield. The target loses stealHealthDamage directly,
        // and the source heals by the separate stealHealthHeal, capped at its maximum health.
        if (result.stealHealthDamage > 0)
        {
            targetPlayer.currentHealth = Mathf.Max(0, targetPlayer.currentHealth - result.stealHealthDamage);
            sourcePlayer.currentHealth = Mathf.Min(sourcePlayer.maxHealth, sourcePlayer.currentHealth + result.stealHealthHeal);
            Trigger(TriggerEventType.LifeSteal, sourcePlayer, targetPlayer);
            Trigger(TriggerEventType.ReceiveLifeSteal, targetPlayer, sourcePlayer);
        }

        // Heal and shield always go to the source. The target only receives the enemy-side
        // triggers.
        if (result.healAmount > 0)
        {
            sourcePlayer.currentHealth = Mathf.Min(sourcePlayer.maxHealth, sourcePlayer.currentHealth + result.healAmount);
            Trigger(TriggerEventType.ReceiveHeal, sourcePlayer, targetPlayer);
            Trigger(TriggerEventType.EnemyHeal, targetPlayer, sourcePlayer);
        }

        if (result.shieldAmount > 0)
        {
            sourcePlayer.GainShield(result.shieldAmount);
            Trigger(TriggerEventType.ReceiveShield, sourcePlayer, targetPlayer);
            Trigger(TriggerEventType.EnemyShield, targetPlayer, sourcePlayer);
        }

        if (result.gainResources != null && result.gainResources.HasValues())
        {
            sourcePlayer.GainResources(result.gainResources, true);
        }

        // Destroyed resources are taken from the target and given to no one.
        if (result.destroyResources != null && result.destroyResources.HasValues())
        {
            TakeResources(targetPlayer, result.destroyResources);
        }

        // Reduce and gain lists are paired by index, and extra entries in the longer list are
        // ignored. The gain is capped by the total actually taken. For example, reducing up to 3
        // moon and 2 star from a player holding 1 moon and 5 star takes 3, so a gain of 5 moon
        // becomes 3.
        for (int i = 0; i < result.convertResourcesReduce.Count && i < result.convertResourcesGain.Count; i++)
        {
            int converted = TakeResources(sourcePlayer, result.convertResourcesReduce[i]);
            sourcePlayer.GainResources(Scaled(result.convertResourcesGain[i], converted), true);
        }

        // This uses the same pairing, but takes from the target and gives to the source.
        for (int i = 0; i < result.stealResourcesReduce.Count && i < result.stealResourcesGain.Count; i++)
        {
            int stolen = TakeResources(targetPlayer, result.stealResourcesReduce[i]);
            sourcePlayer.GainResources(Scaled(result.stealResourcesGain[i], stolen), true);
        }

        if (result.breakBoardGems != null && result.breakBoardGems.HasValues())
        {
            // The source gains the moon, star and sun gems broken. Broken power gems give no
            // resource and only set off their break trigger.
            int[] broken = controller.battleState.board.BreakGems(result.breakBoardGems);
            sourcePlayer.GainResources(new BoardModifier(broken[0], broken[1], broken[2], 0), true);
            // The refill is queued as its own event instead of happening here.
            BattleEventHelper.EnqueueImmediateEvent(new SpawnGemsEvent());
            TriggerBreaks(broken, sourcePlayer, targetPlayer);
        }

        // Both players are refreshed, since resources on either side may have changed.
        targetPlayer.RefreshSkillReady();
        sourcePlayer.RefreshSkillReady();

        // The target is checked first, so if both players are at zero, the target is the one
        // passed to InitiateEndGame.
        if (targetPlayer.currentHealth <= 0)
        {
            controller.InitiateEndGame(targetPlayer);
        }
        else if (sourcePlayer.currentHealth <= 0)
        {
            controller.InitiateEndGame(sourcePlayer);
        }
    }

    // Break triggers of the player who broke the gems: [moon, star, sun, power].
    public static void TriggerBreaks(int[] broken, PlayerState sourcePlayer, PlayerState targetPlayer)
    {
        // broken needs at least four counts in this order, and any further entries are ignored.
        TriggerEventType[] types = { TriggerEventType.BreakMoon, TriggerEventType.BreakStar, TriggerEventType.BreakSun, TriggerEventType.BreakPower };
        for (int i = 0; i < types.Length; i++)
        {
            if (broken[i] > 0)
            {
                Trigger(types[i], sourcePlayer, targetPlayer);
            }
        }
    }

    static void Trigger(TriggerEventType type, PlayerState sourcePlayer, PlayerState targetPlayer)
    {
        BattleEventHelper.EnqueueImmediateEvent(new TriggerEvent(type, sourcePlayer, targetPlayer));
    }

    // Takes up to the modifier's amounts from a player's resources; returns how many were taken.
    static int TakeResources(PlayerState player, BoardModifier modifier)
    {
        int taken = 0;
        for (int i = 0; i < player.resources.Length; i++)
        {
            // Each amount is clamped between 0 and what the player holds, so a negative entry
            // takes nothing and resources never drop below zero. For example, 4 requested with 2
            // held takes 2.
            int amount = Mathf.Clamp(modifier.gemModifiers[i], 0, player.resources[i]);
            player.resources[i] -= amount;
            taken += amount;
        }
        return taken;
    }

    static BoardModifier Scaled(BoardModifier gain, int amount)
    {
        // Each gem gain is capped at the total taken across all types, not per type. The power
        // gain is always 0.
        return new BoardModifier(Mathf.Min(gain.gemModifiers[0], amount), Mathf.Min(gain.gemModifiers[1], amount), Mathf.Min(gain.gemModifiers[2], amount), 0);
    }

    public override EventStateLog ConvertToEventStateLog()
    {
        EventStateLog log = new EventStateLog();
        log.type = GetType().Name;
        log.playerIndex = sourcePlayer.playerIndex;
        // A dodged hit is logged as 0. Otherwise the log holds the damage after defence, which
        // ApplyResult wrote back into result.damage.
        log.damage = result.isDodged ? 0 : result.damage;
        log.healAmount = result.healAmount;
        log.shieldAmount = result.shieldAmount;
        log.stealHealth = result.stealHealthDamage;
        log.isDodged = result.isDodged;
        log.isCritical = result.isCritical;
        return log;
    }
}
