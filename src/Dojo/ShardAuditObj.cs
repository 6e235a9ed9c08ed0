/*
 * Serializable record of one shard change: action, quantity and type.
 */
using System;

[Serializable]
public class ShardAuditObj {
    public string action;
    public int quantity;
    public string type;
}
