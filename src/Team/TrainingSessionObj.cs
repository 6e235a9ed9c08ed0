/*
 * Training session record: axie, part and trainer axie ids, exp and bonus exp rewards, shard cost,
 * and wallet and gym ids.
 */
using System;

[Serializable]
public class TrainingSessionObj {
    public string id;

    public string axieId;
    public string partId;
    public string trainerAxieId;

    public int expReward;
    public int bonusExpReward;
    public int shardCost;

    public string trainingSessionAccountWalletId;
    public string trainingSessionGymId;
    
}
