/// <summary>
/// Response status codes starting at 1, where OK means success.
/// </summary>
public enum ResponseStatus
{
    OK = 1,
    TRY_AGAIN = 2,
    DEVICE_CONNECTED = 3,
    ACTIVE_OTHER_DEVICE = 4,
    HAS_SOCIAL = 5
}
