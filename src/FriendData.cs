/// <summary>
/// Holds one friend's name, level, avatar address, current pick and id. The constructor takes them
/// in that order, and DebugInfo puts them all on one line.
/// </summary>
public class FriendData
{
    public string _name;
    public int _level;
    public string _urlAvatar;
    public int _currentPick;
    public string _uid;

    public FriendData(string name, int level, string urlAvatar, int currentPick, string uid)
    {
        _name = name;
        _level = level;
        _urlAvatar = urlAvatar;
        _currentPick = currentPick;
        _uid = uid;
    }

    public string DebugInfo()
    {
        return string.Format("Friend {0} \"{1}\" level {2} pick {3} avatar {4}", _uid, _name, _level, _currentPick, _urlAvatar);
    }
}
