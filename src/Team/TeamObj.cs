/*
 * Team record with wallet id, axie ids in one string, wallet object, Axie list and profile axie;
 * TeamObjHolder keeps one team inside a ScriptableObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TeamObj {
    public string accountWalletId;
    public string axieIds;

    public AccountWalletObj accountWalletObj;
    public List<Axie> axies;

    public Axie profileAxie;
}

public class TeamObjHolder : ScriptableObject {
    public TeamObj teamObj;
}
