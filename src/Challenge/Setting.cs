/*
 * Name/value settings stored as strings; SettingList finds values by exact, case-sensitive name
 * and parses them into numbers on request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class Setting {
	public string id;
	public string name;
	public string value;
}

[Serializable]
public class SettingList {
    public List<Setting> items;

    /// <summary>
    /// Returns the value of the first setting whose name matches, or null when no name matches.
    /// </summary>
    public string GetStringValue(string name) {
        foreach(var setting in items) {
            if(setting.name.Equals(name))
                return setting.value;
        }

        return null;
    }

    /// <summary>
    /// A match whose value fails to parse is skipped, so a later setting with the same name can
    /// still supply the value; -999 means none parsed. Invariant culture with thousands separators
    /// allowed, so "1,234.5" gives 1234.5.
    /// </summary>
    public float GetFloatValue(string name) {

         foreach(var setting in items) {
            float value;
            if(setting.name.Equals(name) && float.TryParse(setting.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                return value;
            
        }

        return -999;
    }

    /// <summary>
    /// Parses with the current culture and integer style, which does not accept separators, so
    /// "1,000" fails and yields -999 unless a later match parses.
    /// </summary>
    public int GetIntValue(string name) {

         foreach(var setting in items) {
            int value;
            if(setting.name.Equals(name) && int.TryParse(setting.value, out value))
                return value;
            
        }

        return -999;
    }

    public long GetLongValue(string name) {

         foreach(var setting in items) {
            long value;
            if(setting.name.Equals(name) && long.TryParse(setting.value, out value))
                return value;
            
        }

        return -999;
    }
}
