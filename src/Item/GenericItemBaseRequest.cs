/*
 * Request body naming a wallet, an item base id and a quantity, set by one constructor.
 */
using System;

[Serializable]
public class GenericItemBaseRequest {
    public GenericItemBaseRequestData data;
}

[Serializable]
public class GenericItemBaseRequestData {
    public string accountWalletId;
    public string itemBaseId;
    public int quantity;

    public GenericItemBaseRequestData(string accountWalletId, string itemBaseId, int quantity) {
        this.accountWalletId = accountWalletId;
        this.itemBaseId = itemBaseId;
        this.quantity = quantity;
    }
}
