/*
 * Request body for ending a challenge. Its data field carries the wallet id, battle session id,
 * loser's index and the battle state as one string.
 */
using System;

[Serializable]
public class EndChallengeRequest {
    public EndChallengeRequestData data;
}

[Serializable]
public class EndChallengeRequestData {
    public string accountWalletId;
    public string battleSessionId;
    public int loserIndex;
    public string battleState;

    /// <summary>
    /// All four fields are set in one call, and no value is validated.
    /// </summary>
    public EndChallengeRequestData(string accountWalletId, string battleSessionId, int loserIndex, string battleState) {
        this.accountWalletId = accountWalletId;
        this.battleSessionId = battleSessionId;
        this.loserIndex = loserIndex;
        this.battleState = battleState;
    }
}
