/*
 * Response with a result code and message; its data holds one shard audit entry and a list of
 * account item audits.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ReceiveBlessingResponseData {
    public ShardAuditObj shardAudit;
    public List<AccountItemAuditObj> accountItemAuditList;
}

[Serializable]
public class ReceiveBlessingResponse {
    public string resultCode;
    public string resultMessage;
    public ReceiveBlessingResponseData data;
}
