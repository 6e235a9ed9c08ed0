/*
 * Request body putting an account item up for sale: the owning wallet, the account item, its price
 * and the quantity offered, all nested under data.
 */
using System;

[Serializable]
public class ListItemRequest {
    public ListItemRequestData data;
}

[Serializable]
public class ListItemRequestData {
    public string accountWalletId;
    public string accountItemId;
    public int price;
    public int quantity;

    public ListItemRequestData(string accountWalletId, string accountItemId, int price, int quantity) {
        this.accountWalletId = accountWalletId;
        this.accountItemId = accountItemId;
        this.price = price;
        this.quantity = quantity;
    }
}
