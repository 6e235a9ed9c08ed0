/*
 * Request body starting an exploration from a scout session: the wallet, the scout session id and
 * useHonorPlates, an int, all nested under data.
 */
using System;

[Serializable]
public class InitiateExploreRequest {
    public InitiateExploreRequestData data;
}

[Serializable]
public class InitiateExploreRequestData {
    public string accountWalletId;
    public string scoutSessionId;
    public int useHonorPlates;

    public InitiateExploreRequestData(string accountWalletId, string scoutSessionId, int useHonorPlates) {
        this.accountWalletId = accountWalletId;
        this.scoutSessionId = scoutSessionId;
        this.useHonorPlates = useHonorPlates;
    }
}
