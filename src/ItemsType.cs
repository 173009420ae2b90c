/// <summary>
/// Item kinds with explicit values 1 to 5; 0 is not a kind.
/// </summary>
public enum ItemsType
{
    MOVE = 1,
    PICK = 2,
    BUFF = 3,
    PURCHASED = 4,
    CONSUMABLE = 5
}
