/*
 * Request body for challenging a dojo, with the data wrapped under one field.
 */
using System;

[Serializable]
public class ChallengeDojoRequest {
    public ChallengeDojoRequestData data;
}

[Serializable]
public class ChallengeDojoRequestData {
    public string accountWalletId;
    public string gymId;
    public string axieId;
    public string transactionId;

    /// <summary>
    /// This constructor leaves axieId null. Neither constructor sets transactionId, which stays
    /// null unless assigned.
    /// </summary>
    public ChallengeDojoRequestData(string accountWalletId, string gymId) {
        this.accountWalletId = accountWalletId;
        this.gymId = gymId;
    }

    public ChallengeDojoRequestData(string accountWalletId, string gymId, string axieId) {
        this.accountWalletId = accountWalletId;
        this.gymId = gymId;
        this.axieId = axieId;
    }
}
