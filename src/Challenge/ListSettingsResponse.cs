/*
 * Settings response whose data holds two setting lists, one of client settings and one of formula
 * settings.
 */
using System;

[Serializable]
public class ListSettingsResponse {
    public string resultCode;
    public string resultMessage;
    public ListSettingsResponseData data;
}

[Serializable]
public class ListSettingsResponseData {
    public SettingList listClientSettings;
    public SettingList listFormulaSettings;
}
