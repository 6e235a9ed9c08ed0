/*
 * Keeps BattleStateData snapshots in one serializable list, in the order they were added.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BattleStateLog
{
    public List<BattleStateData> data = new List<BattleStateData>();

    public void Add(BattleStateData battleStateData){
        data.Add(battleStateData);
    }
}
