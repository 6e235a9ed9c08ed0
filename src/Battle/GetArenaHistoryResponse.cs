/*
 * Arena history response whose data is a list of arena point audit records.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetArenaHistoryResponse {
    public string resultCode;
    public string resultMessage;
    public List<ArenaPointAuditObj> data;
}
