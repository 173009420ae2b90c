/// <summary>
/// Social network indexes; VKontakte is the only one, with value 0.
/// </summary>
public enum SocialIndex
{
    VKontakte
}
