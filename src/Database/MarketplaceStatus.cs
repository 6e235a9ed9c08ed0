/// <summary>
/// Only Active is named, with value 1; 0 has no name here.
/// </summary>
public enum MarketplaceStatus : int
{
    Active = 1
}
