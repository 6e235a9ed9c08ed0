/*
 * Gym earnings response whose data holds the shards, dojo points and honor cores earned.
 */
using System;

[Serializable]
public class CollectGymEarningResponse {
    public string resultCode;
    public string resultMessage;
    public CollectGymEarningResponseData data;
}

[Serializable]
public class CollectGymEarningResponseData {
    public int shardEarned;
    public int dojoPointEarned;
    public int honorCoreEarned;
}
