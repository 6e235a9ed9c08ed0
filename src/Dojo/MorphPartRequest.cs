/*
 * Request body for morphing a part. It names the wallet, the axie and the account item used, and
 * has no constructor.
 */
using System;

[Serializable]
public class MorphPartRequest {
    public MorphPartRequestData data;
}

[Serializable]
public class MorphPartRequestData {
    public string accountWalletId;
    public string axieId;
    public string accountItemId;
}
