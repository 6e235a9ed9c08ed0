/*
 * Request body for a move in an explore session: the wallet, the session and the target node's
 * xPos and yPos, the same grid coordinates the map nodes carry.
 */
using System;

[Serializable]
public class MoveExploreRequest {
    public MoveExploreRequestData data;
}

[Serializable]
public class MoveExploreRequestData {
    public string accountWalletId;
    public string exploreSessionId;
    public int xPos;
    public int yPos;

    public MoveExploreRequestData(string accountWalletId, string exploreSessionId, int xPos, int yPos) {
        this.accountWalletId = accountWalletId;
        this.exploreSessionId = exploreSessionId;
        this.xPos = xPos;
        this.yPos = yPos;
    }
}
