using System;
using System.Collections.Generic;

[Serializable]
public class ReceiveBlessingResponseData {
    public ShardAuditObj shardAudit;
    public List<AccountItemAuditObj> accountItemAuditList;
}
