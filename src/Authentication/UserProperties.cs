/*
 * Serializable user profile: short id, wallet id, username, nickname and ronin address.
 */
using System;

[Serializable]
public class UserProperties {
    public string shortId;
    public string accountWalletId;

    public string username;
    public string nickname;
    public string roninAddress;
}
