/*
 * Request body for starting training. Its data names the wallet, axie, part and gym, all set by
 * the one constructor.
 */
using System;

[Serializable]
public class InitiateTrainingRequest {
    public InitiateTrainingRequestData data;
}

[Serializable]
public class InitiateTrainingRequestData {
    public string accountWalletId;
    public string axieId;
    public string partId;
    public string gymId;

    public InitiateTrainingRequestData(string accountWalletId, string axieId, string partId, string gymId) {
        this.accountWalletId = accountWalletId;
        this.axieId = axieId;
        this.partId = partId;
        this.gymId = gymId;
    }
}
