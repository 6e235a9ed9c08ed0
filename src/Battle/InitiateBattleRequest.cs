/*
 * Request body for starting a stage battle. Its data carries the wallet id, the stage id and an
 * integer multiplier, all set by the one constructor.
 */
using System;

[Serializable]
public class InitiateBattleRequest {
    public InitiateBattleRequestData data;
}

[Serializable]
public class InitiateBattleRequestData {
    public string accountWalletId;
    public string axieStageId;
    public int multiplier;

    public InitiateBattleRequestData(string accountWalletId, string axieStageId, int multiplier) {
        this.accountWalletId = accountWalletId;
        this.axieStageId = axieStageId;
        this.multiplier = multiplier;
    }
}
