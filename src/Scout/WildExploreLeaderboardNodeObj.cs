/*
 * Leaderboard row with rank, nickname, explore points, profile icon and profile axie; the list
 * wraps an array of rows and the wrapper nests that list under listAccountWallets.
 */
using System;

[Serializable]
public class WildExploreLeaderboardNodeObj {

   public string id;
   public int rank;
   public string nickname;
   public int explorePoints;
   public string profileIconId;
   public string profileAxieId;
   public Axie profileCachedAxie;
}

[Serializable]
public class WildExploreLeaderboardNodeObjList {
   public WildExploreLeaderboardNodeObj[] items;
}

[Serializable]
public class WildExploreLeaderboardNodeObjListWrapper {
    public WildExploreLeaderboardNodeObjList listAccountWallets;
}
