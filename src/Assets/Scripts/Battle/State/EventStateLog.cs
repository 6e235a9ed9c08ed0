using System;

// One completed event of a turn in the battle log.
[Serializable]
public class EventStateLog
{
    public string type;
    public int playerIndex;
    public int damage;
    public int healAmount;
    public int shieldAmount;
    public int stealHealth;
    public bool isDodged;
    public bool isCritical;
    public int[] resources;
}
