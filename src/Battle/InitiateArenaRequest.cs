/*
 * Request body for starting an arena battle. Its data holds only the account wallet id, set by its
 * constructor.
 */
using System;

[Serializable]
public class InitiateArenaRequest {
    public InitiateArenaRequestData data;
}

[Serializable]
public class InitiateArenaRequestData {
    public string accountWalletId;

    public InitiateArenaRequestData(string accountWalletId) {
        this.accountWalletId = accountWalletId;
    }
}
