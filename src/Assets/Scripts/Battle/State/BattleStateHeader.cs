/*
 * A serializable battle summary. BattleState.ConvertToStateData fills in its type, both player
 * headers, gem stats, gem probabilities and turn logs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class BattleStateHeader
{
    public string type;
    public int winnerPlayerIndex;
    public string[] turnSequence;
    public PlayerStateHeader player1;
    public PlayerStateHeader player2;
    public int[] gemStats;
    public int[] gemProbability;
    public List<TurnStateLog> turns;
}
