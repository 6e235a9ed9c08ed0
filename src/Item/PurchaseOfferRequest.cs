/*
 * Purchase request body naming a wallet, an offer base id and a quantity.
 */
using System;

[Serializable]
public class PurchaseOfferRequest {
    public PurchaseOfferRequestData data;
}

[Serializable]
public class PurchaseOfferRequestData {
    public string accountWalletId;
    public string offerBaseId;
    public int quantity;

    public PurchaseOfferRequestData(string accountWalletId, string offerBaseId, int quantity) {
        this.accountWalletId = accountWalletId;
        this.offerBaseId = offerBaseId;
        this.quantity = quantity;
    }
}
