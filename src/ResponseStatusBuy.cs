/// <summary>
/// Purchase response codes: 1 for OK, 2 for a repeated purchase.
/// </summary>
public enum ResponseStatusBuy
{
    OK = 1,
    FORREPEATEDPURCHASE = 2
}
