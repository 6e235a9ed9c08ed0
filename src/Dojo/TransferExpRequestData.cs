/*
 * Request whose data names a wallet, a from axie id, a to axie id and an item base id.
 */
using System;

[Serializable]
public class TransferExpRequest {
    public TransferExpRequestData data;
}

[Serializable]
public class TransferExpRequestData {
    
	public string accountWalletId;
	public string fromAxieId;
	public string toAxieId;
	public string itemBaseId;
}
