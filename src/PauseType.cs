/// <summary>
/// Why play is paused: not at all, for ads, or billing.
/// </summary>
public enum PauseType
{
    None = 0,
    Ads = 1,
    Billing = 2
}
