/*
 * Holds quest records and finds the first whose type equals a name, else null.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class AccountQuestObjList
{
    public List<AccountQuestObj> items;
    public AccountQuestObj GetAccountQuestByType(string type)
    {
        foreach (AccountQuestObj aqo in items)
        {
            // Ordinal, case-sensitive comparison; a record whose type is null throws here.
            if (aqo.type.Equals(type))
            {
                return aqo;
            }
        }
        return null;
    }
}
