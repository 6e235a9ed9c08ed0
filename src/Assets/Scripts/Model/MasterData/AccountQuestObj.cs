/*
 * Serializable record of an id, a quest type name and a claimed count.
 */
using System;
[Serializable]
public class AccountQuestObj
{
    public string id;
    public string type;
    public int sequenceClaimed;
}
