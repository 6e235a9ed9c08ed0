// Names of the client settings (SettingList) the server sends with ListSettings.
public static class ClientSettingConstants
{
    /// <summary>
    /// These strings are the setting names themselves and must match what the server sends, case
    /// included.
    /// </summary>
    public const string TRACKER = "TRACKER";
    public const string SSO_CLIENT = "SSO_CLIENT";
    public const string EVENT_START = "EVENT_START";
    public const string EVENT_END = "EVENT_END";
    public const string BASE_VERSION = "BASE_VERSION";
    public const string MIN_VERSION = "MIN_VERSION";
    public const string MAINTENANCE = "MAINTENANCE";
    public const string MAINTENANCE_MSG = "MAINTENANCE_MSG";
}
