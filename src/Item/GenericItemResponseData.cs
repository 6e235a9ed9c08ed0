/*
 * What an item call yielded: counts of shards, gems, energy, dojo points, explore, valor and
 * season points, plus profile icon ids and account items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GenericItemResponseData {
    public int shardObtained;
    public int gemObtained;
    public int energyObtained;
    public int dojoPointsObtained;
    public int exploreObtained;
    public int valorObtained;
    public int seasonPointsObtained;
    public List<string> profileIconsObtained;
    public List<AccountItemObj> obtainedItems;
}
