using System;
using System.Collections.Generic;

// What one action (skill cast, trigger, power gems) does: damage as received by the target (dodge, critical,
// defence to apply), heal, shield and resource changes of the acting player.
[Serializable]
public class BattleActionResult
{
    public int damage;
    public bool isDodged;
    public bool isCritical;
    public float defenseFactor;
    public float ignoreDefense;
    public float breakShieldFactor;

    public int healAmount;
    public int shieldAmount;
    public int stealHealthDamage;
    public int stealHealthHeal;

    public BoardModifier gainResources;
    public BoardModifier destroyResources;
    public BoardModifier breakBoardGems;
    public List<BoardModifier> convertResourcesReduce = new List<BoardModifier>();
    public List<BoardModifier> convertResourcesGain = new List<BoardModifier>();
    public List<BoardModifier> stealResourcesReduce = new List<BoardModifier>();
    public List<BoardModifier> stealResourcesGain = new List<BoardModifier>();
}
