/*
 * A serializable battle snapshot holding status, current player index, both players' data, turn
 * count, damage modifier, event log and type.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class BattleStateData
{
    public BattleStatus status;
    public int currPlayerIndex;
    public PlayerStateData player1;
    public PlayerStateData player2;
    public int turnCount;
    public float damageModifier;
    public BattleEventLog battleEventLog;
    public string type;
}
