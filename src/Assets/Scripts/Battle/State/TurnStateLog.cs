using System;
using System.Collections.Generic;

// One turn of the battle log sent with arena and dojo results; summaries are {health, shield, moon, star, sun}.
[Serializable]
public class TurnStateLog
{
    public int turnCount;
    public int roundCount;
    public int playerTurn;
    public int axieTurn;
    public int[] player1StartSummary;
    public int[] player2StartSummary;
    public int[] player1EndSummary;
    public int[] player2EndSummary;
    public List<EventStateLog> events;
}
