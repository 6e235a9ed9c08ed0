/*
 * Request body for ending a battle. Its data field carries the wallet id, battle session id,
 * loser's index and the battle state serialized as one string.
 */
using System;

[Serializable]
public class EndBattleRequest {
    public EndBattleRequestData data;
}

[Serializable]
public class EndBattleRequestData {
    public string accountWalletId;
    public string battleSessionId;
    public int loserIndex;
    public string battleState;

    /// <summary>
    /// Sets every field in one call, and no field is validated.
    /// </summary>
    public EndBattleRequestData(string accountWalletId, string battleSessionId, int loserIndex, string battleState) {
        this.accountWalletId = accountWalletId;
        this.battleSessionId = battleSessionId;
        this.loserIndex = loserIndex;
        this.battleState = battleState;
    }
}
