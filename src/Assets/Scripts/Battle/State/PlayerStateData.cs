/*
 * Serializable snapshot of one side's changing values: health, shield, resources and its axies'
 * states.
 */
using System;
using System.Collections.Generic;

// A player's side in BattleStateData.
[Serializable]
public class PlayerStateData
{
    public int playerIndex;
    public int currentHealth;
    public int currentShield;
    public int[] resources;
    public List<AxieStateData> axies;
}
