/*
 * Request body naming one axie of a wallet, set by its constructor.
 */
using System;

[Serializable]
public class GenericAxieRequest {
    public GenericAxieRequestData data;
}

[Serializable]
public class GenericAxieRequestData {
    public string accountWalletId;
    public string axieId;

    public GenericAxieRequestData(string accountWalletId, string axieId) {
        this.accountWalletId = accountWalletId;
        this.axieId = axieId;
    }
}
