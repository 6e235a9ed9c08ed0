/*
 * A serializable record of one axie's stats. It holds the starting and final values for health,
 * speed, skill and morale, along with power values, a skill affinity, three factors and the
 * starting and final skill requirements.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class AxieStateData
{
    public string axieId;
    
    public int initialHealth;
    public int initialSpeed;
    public int initialSkill;
    public int initialMorale;

    public int finalHealth;
    public int finalSpeed;
    public int finalSkill;
    public int finalMorale;

    public int maxHealth;
    public int damagePower;
    public int healingPower;
    public int shieldingPower;

    public float skillAffinity;

    public float dodgeFactor;
    public float accuracyFactor;
    public float criticalFactor;

    public BoardModifier initialSkillRequirement;
    public BoardModifier finalSkillRequirement;
}
