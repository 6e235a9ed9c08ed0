/*
 * Dojo leaderboard response whose data is a wrapped list of account wallets.
 */
using System;

[Serializable]
public class GetDojoLeaderboardResponse {
    public string resultCode;
    public string resultMessage;
    public AccountWalletObjListWrapper data;
}
