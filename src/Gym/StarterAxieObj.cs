/*
 * Starter axie entry with a cached axie id, an unlock stage and the full Axie, plus an array
 * wrapper.
 */
using System;

[Serializable]
public class StarterAxieObj {

    public string id;
    public string starterAxieAxieCacheId;
    public int stageUnlock;

    public Axie axie;
}

[Serializable]
public class StarterAxieObjList {
    public StarterAxieObj[] items;
}
