/*
 * Valor leaderboard row with rank, points, rate, reward totals, item key and quantity, and gem
 * reward; the list wraps an array of rows and the wrapper nests that list under
 * listAccountWallets.
 */
using System;

[Serializable]
public class ValorLeaderboardNodeObj {

   public string id;
   public int rank;
   public string nickname;
   public int valorPoints;
   public float rate;
   public float reward;
   public float totalReward;
   public string profileIconId;

   public string itemKey;
   public int itemQuantity;
   public int gemReward;
}

[Serializable]
public class ValorLeaderboardNodeObjList {
   public ValorLeaderboardNodeObj[] items;
}

[Serializable]
public class ValorLeaderboardNodeObjListWrapper {
    public ValorLeaderboardNodeObjList listAccountWallets;
}
