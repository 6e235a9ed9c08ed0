/// <summary>
/// Names four item kinds; their values run 0 to 3 in declared order.
/// </summary>
public enum ItemName
{
    Shard,
    Gem,
    SeasonPoint,
    Valor
}
