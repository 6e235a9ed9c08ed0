/*
 * Holds one side's battle state. AddAxies fills the slots, and the per-slot setters then equip the
 * axies. InitializeAxies computes each axie's stats and sums or averages them into one team health
 * pool and one set of rates. During the battle the events call the resource, shield and health
 * methods. InitiateSkillCast turns a ready axie into a queued SkillCastEvent, and
 * CalculateReceiveDamage rolls dodge and critical against this team's averaged rates. AddAxies
 * must run before the other setters, because they skip any slot whose hasAxie it left false.
 */
using System.Collections.Generic;
using UnityEngine;

// One side of the battle: three axie slots sharing one health and shield pool and the resources [moon, star, sun].
public class PlayerState : MonoBehaviour
{
    /// <summary>
    /// InitiateSkillCast reaches the battle state, the target and the damage modifier through this
    /// controller.
    /// </summary>
    public AxieBattleController battleController;
    public AxieBattleInputController inputController;

    public string playerName;
    public int playerIndex;
    /// <summary>
    /// The slots stay in the list even when empty; hasAxie marks which ones hold an axie, so every
    /// loop checks it.
    /// </summary>
    public List<AxieState> axies;

    public int maxHealth;
    /// <summary>
    /// InitializeAxies sets this as the reference sum; SetMaxHealthFactor always scales from it, so
    /// factors applied one after another don't compound.
    /// </summary>
    public int baseMaxHealth;
    public int currentHealth;
    public int currentShield;
    public int[] resources = new int[3];
    public int playerComboStreak;

    /// <summary>
    /// After InitializeAxies this is a sum over the present axies, while the four rates below are
    /// averages.
    /// </summary>
    public int totalDamagePower;
    public float totalDodgeFactor;
    public float totalAccuracyFactor;
    public float totalCriticalFactor;
    public float totalDefenseFactor;

    public List<ModeBaseObj> gameModes;

    public void AddAxies(List<Axie> axieList)
    {
        // Slot i takes axieList[i]. Slots beyond the list are emptied, and axies beyond the slot
        // count are ignored.
        for (int i = 0; i < axies.Count; i++)
        {
            AxieState axieState = axies[i];
            axieState.playerState = this;
            axieState.axieIndex = i;
            axieState.axie = i < axieList.Count ? axieList[i] : null;
            axieState.hasAxie = axieState.axie != null;
        }
    }

    public void RemoveAxies()
    {
        foreach (AxieState axieState in axies)
        {
            axieState.axie = null;
            axieState.hasAxie = false;
        }
    }

    // aligned with the slots; a missing entry leaves the axie without a core
    public void SetPrimalCores(List<PrimalCoreObj> primalCores)
    {
        for (int i = 0; i < axies.Count; i++)
        {
            if (axies[i].hasAxie)
            {
                PrimalCoreObj primalCoreObj = i < primalCores.Count ? primalCores[i] : null;
                PrimalCore primalCore = null;
                // The core is assigned even when it is null, so a missing entry clears a core set
                // earlier.
                if (primalCoreObj != null)
                {
                    primalCore = new PrimalCore();
                    primalCore.primalCoreObj = primalCoreObj;
                }
                axies[i].axie.primalCore = primalCore;
            }
        }
    }

    public void SetMetas(List<MetaObj> metas)
    {
        for (int i = 0; i < axies.Count; i++)
        {
            if (axies[i].hasAxie)
            {
                // This uses the same slot alignment as SetPrimalCores; a missing or null entry
                // overwrites an earlier meta with null.
                MetaObj metaObj = i < metas.Count ? metas[i] : null;
                Meta meta = null;
                if (metaObj != null)
                {
                    meta = new Meta();
                    meta.metaObj = metaObj;
                }
                axies[i].axie.meta = meta;
            }
        }
    }

    // comma separated, one per axie
    public void SetConfigs(string configs)
    {
        // A null string becomes the single text "null", so every slot gets "null". For example,
        // "a,b" with three slots gives a, b and "null". Empty slots get a config too.
        string[] configList = (configs ?? "null").Split(',');
        for (int i = 0; i < axies.Count; i++)
        {
            axies[i].config = i < configList.Length ? configList[i] : "null";
        }
    }

    // comma separated, one "XY:XY:XY:XY:XY:XY" (evo choice, skill level per part) per axie
    public void SetSkills(string skills)
    {
        // This splits the same way as SetConfigs, but slots without an axie are skipped.
        string[] skillList = (skills ?? "null").Split(',');
        for (int i = 0; i < axies.Count; i++)
        {
            if (axies[i].hasAxie)
            {
                axies[i].axie.SetSkill(i < skillList.Length ? skillList[i] : "null");
            }
        }
    }

    public void SetGameModes(List<ModeBaseObj> gameModes)
    {
        this.gameModes = gameModes;
    }

    /// <summary>
    /// The given modifiers go into every present axie's stats. The totals are rebuilt from zero, so
    /// calling this again doesn't add onto earlier values.
    /// </summary>
    public void InitializeAxies(StatModifier enemyDebuffModifiers)
    {
        maxHealth = 0;
        totalDamagePower = 0;
        totalDodgeFactor = 0f;
        totalAccuracyFactor = 0f;
        totalCriticalFactor = 0f;
        totalDefenseFactor = 0f;
        int count = 0;

        foreach (AxieState axieState in axies)
        {
            if (!axieState.hasAxie)
                continue;
            axieState.CalculateStats(enemyDebuffModifiers);
            axieState.CalculateBattlePower();
            // Boss scaling runs after CalculateStats and before the sum. For example, 500 health
            // with a modifier of 1.5 adds 750 to the team pool.
            if (axieState.axie.isBoss && axieState.axie.bossModifier > 0f)
            {
                axieState.maxHealth = Mathf.RoundToInt(axieState.maxHealth * axieState.axie.bossModifier);
            }
            // The cast count is reset before the requirement is computed, so the requirement
            // starts from zero casts.
            axieState.skillCastCount = 0;
            axieState.CalculateSkillRequirement();

            maxHealth += axieState.maxHealth;
            totalDamagePower += axieState.damagePower;
            totalDodgeFactor += axieState.dodgeFactor;
            totalAccuracyFactor += axieState.accuracyFactor;
            totalCriticalFactor += axieState.criticalFactor;
            totalDefenseFactor += axieState.defenseFactor;
            count++;
        }

        // the team's rates are the average of its axies
        if (count > 0)
        {
            // The count is zero when every slot is empty; the rates then stay 0 instead of
            // becoming NaN from 0/0.
            totalDodgeFactor /= count;
            totalAccuracyFactor /= count;
            totalCriticalFactor /= count;
            totalDefenseFactor /= count;
        }

        // Health starts full, and the shield, resources and combo streak start at zero. resources
        // gets a new array rather than being cleared in place.
        baseMaxHealth = maxHealth;
        currentHealth = maxHealth;
        currentShield = 0;
        resources = new int[3];
        playerComboStreak = 0;
    }

    /// <summary>
    /// Merges each present axie's passive debuff into one modifier; with no axies it returns an
    /// empty modifier.
    /// </summary>
    public StatModifier GetPassiveEnemyDebuffModifiers()
    {
        StatModifier modifier = new StatModifier();
        foreach (AxieState axieState in axies)
        {
            if (axieState.hasAxie)
                modifier.MergeModifier(axieState.axie.GetPassiveEnemyDebuffModifiers());
        }
        return modifier;
    }

    public BoardModifier GetPassiveBoardModifiers()
    {
        BoardModifier modifier = new BoardModifier();
        foreach (AxieState axieState in axies)
        {
            if (axieState.hasAxie)
                modifier.MergeModifier(axieState.axie.GetPassiveBoardModifiers());
        }
        return modifier;
    }

    // refreshSkillReady: re-check which skills the new resources pay for
    public void GainResources(BoardModifier gain, bool refreshSkillReady)
    {
        for (int i = 0; i < resources.Length; i++)
        {
            // Each resource is clamped at 0, so a negative gain can't push it below zero. For
            // example, 2 moon with a gain of -5 gives 0.
            resources[i] = Mathf.Max(0, resources[i] + gain.gemModifiers[i]);
        }
        if (refreshSkillReady)
        {
            RefreshSkillReady();
        }
    }

    public void GainShield(int amount)
    {
        currentShield += amount;
    }

    public void RemoveShield(float factor)
    {
        // The factor is clamped to 0..1, so at most the whole shield is removed. For example, a
        // shield of 10 with factor 0.3 loses 3 and keeps 7.
        currentShield -= Mathf.RoundToInt(currentShield * Mathf.Clamp01(factor));
    }

    public void SetMaxHealthFactor(float factor)
    {
        // The new max is taken from baseMaxHealth and is at least 1. Current health is lowered to
        // fit but never raised. For example, base 1000 with factor 0.8 gives a max of 800, and
        // health 900 becomes 800.
        maxHealth = Mathf.Max(1, Mathf.RoundToInt(baseMaxHealth * factor));
        currentHealth = Mathf.Min(currentHealth, maxHealth);
    }

    public void SetCurrentHealth(float factor)
    {
        // This sets health to a share of the max, clamped to 1..max. Factor 0 leaves 1 health, and
        // factor 0.5 with a max of 800 gives 400.
        currentHealth = Mathf.Clamp(Mathf.RoundToInt(maxHealth * factor), 1, maxHealth);
    }

    public void ManaVoid(float factor)
    {
        for (int i = 0; i < resources.Length; i++)
        {
            // Each resource loses its rounded share, with the factor clamped to 0..1. For example,
            // 5 stars with factor 0.4 lose 2 and keep 3.
            resources[i] -= Mathf.RoundToInt(resources[i] * Mathf.Clamp01(factor));
        }
    }

    // takes the other player's resources (own holds what is given up)
    public void ManaSwap(BoardModifier otherResources, BoardModifier ownResources)
    {
        for (int i = 0; i < resources.Length; i++)
        {
            // Own resources are overwritten index by index with the other player's values.
            resources[i] = otherResources.gemModifiers[i];
        }
    }

    // a new turn: every part's trigger may fire again
    public void ResetSkill()
    {
        foreach (AxieState axieState in axies)
        {
            if (!axieState.hasAxie)
                continue;
            foreach (Part part in axieState.axie.parts)
            {
                if (part.axieSkill != null)
                    part.axieSkill.onCooldown = false;
            }
        }
    }

    /// <summary>
    /// Clears the casts counted this turn, so RecalculateSkillRequirement sees a count of zero
    /// again.
    /// </summary>
    public void ResetSkillCastCount()
    {
        foreach (AxieState axieState in axies)
        {
            if (!axieState.hasAxie)
                continue;
            axieState.skillCastCount = 0;
            axieState.RecalculateSkillRequirement();
        }
    }

    public void RefreshSkillReady()
    {
        // Every present axie checks readiness against the same shared resources.
        foreach (AxieState axieState in axies)
        {
            if (axieState.hasAxie)
                axieState.CheckSkillReady(resources);
        }
    }

    // the requirement is spent by the ConsumeResourcesEvent queued before; each further cast this turn costs more
    public void InitiateSkillCast(AxieState axieState)
    {
        BattleState battleState = battleController.battleState;
        // The result is computed now, before this cast is counted, and is carried by the event,
        // which applies it later.
        BattleActionResult result = axieState.CalculateSkillCastResult(this, battleState.targetPlayer, battleState.damageModifier);
        axieState.skillCastCount++;
        axieState.RecalculateSkillRequirement();
        // The event goes to the back of the queue, behind the events already waiting.
        BattleEventHelper.EnqueueEvent(new SkillCastEvent(axieState, result, this, battleState.targetPlayer));
    }

    // this player is hit: the attacker's accuracy against the team's dodge, its critical chance; defence is applied
    // when the result is applied (an Assassin may ignore part of it)
    public BattleActionResult CalculateReceiveDamage(int damage, float accuracyFactor, float criticalFactor, float damageModifier)
    {
        BattleActionResult result = new BattleActionResult();
        // The dodge chance is the team's average dodge minus the attacker's accuracy. For example,
        // 0.2 dodge against 0.15 accuracy gives 5%. If accuracy is at or above dodge, the hit is
        // never dodged.
        result.isDodged = Random.value < totalDodgeFactor - accuracyFactor;
        // A critical is rolled only for a hit that wasn't dodged.
        result.isCritical = !result.isDodged && Random.value < criticalFactor;
        // For example, 100 damage with a modifier of 1.2 and a critical gives RoundToInt(100 × 1.2
        // × 1.5) = 180.
        result.damage = result.isDodged ? 0 : Mathf.RoundToInt(damage * damageModifier * (result.isCritical ? CRITICAL_MULTIPLIER : 1f));
        result.defenseFactor = totalDefenseFactor;
        return result;
    }

    public const float CRITICAL_MULTIPLIER = 1.5f;

    public PlayerStateHeader ConvertToStateData()
    {
        PlayerStateHeader header = new PlayerStateHeader();
        header.playerIndex = playerIndex;
        header.playerName = playerName;
        header.maxHealth = maxHealth;
        header.currentHealth = currentHealth;
        header.currentShield = currentShield;
        // The header holds the same array, not a copy, so GainResources changes show in it until
        // InitializeAxies replaces the array.
        header.resources = resources;
        header.playerComboStreak = playerComboStreak;
        header.axies = new List<AxieStateHeader>();
        foreach (AxieState axieState in axies)
        {
            // Only present axies are logged, so header indexes can differ from slot indexes.
            if (axieState.hasAxie)
                header.axies.Add(axieState.ConvertToStateData());
        }
        return header;
    }
}
