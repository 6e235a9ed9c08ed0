using System;
using System.Collections.Generic;

// A player's side in the battle log.
[Serializable]
public class PlayerStateHeader
{
    public int playerIndex;
    public string playerName;
    public int maxHealth;
    public int currentHealth;
    public int currentShield;
    public int[] resources;
    public int playerComboStreak;
    public List<AxieStateHeader> axies;
}
