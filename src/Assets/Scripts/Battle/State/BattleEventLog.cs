/*
 * Keeps battle event strings in one serializable list, in the order they were added.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BattleEventLog
{
    public List<String> data = new List<string>();

    public void Add(String battleEvent){
        data.Add(battleEvent);
    }
}
