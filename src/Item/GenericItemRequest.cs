/*
 * Request body naming a wallet and one of its account items, set by one constructor.
 */
using System;

[Serializable]
public class GenericItemRequest {
    public GenericItemRequestData data;
}

[Serializable]
public class GenericItemRequestData {
    public string accountWalletId;
    public string accountItemId;

    public GenericItemRequestData(string accountWalletId, string accountItemId) {
        this.accountWalletId = accountWalletId;
        this.accountItemId = accountItemId;
    }
}
