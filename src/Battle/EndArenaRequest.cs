/*
 * Request body for ending an arena battle. Its data field carries the wallet id, battle session
 * id, loser's index and the battle state as one string.
 */
using System;

[Serializable]
public class EndArenaRequest {
    public EndArenaRequestData data;
}

[Serializable]
public class EndArenaRequestData {
    public string accountWalletId;
    public string battleSessionId;
    public int loserIndex;
    public string battleState;

    /// <summary>
    /// Fills every field at once, and none of them is checked.
    /// </summary>
    public EndArenaRequestData(string accountWalletId, string battleSessionId, int loserIndex, string battleState) {
        this.accountWalletId = accountWalletId;
        this.battleSessionId = battleSessionId;
        this.loserIndex = loserIndex;
        this.battleState = battleState;
    }
}
