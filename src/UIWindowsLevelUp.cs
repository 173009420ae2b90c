/*
 * A level-up reward window. The text and PickUp both use showLevel plus 10 extra turns, so
 * showLevel 5 shows and grants 15; change both together. PickUp also adds 10 diamonds.
 */
using UnityEngine;

public class UIWindowsLevelUp : MonoBehaviour
{
    public int showLevel;

    public string GetInfoAddTurn
    {
        get
        {
            return (Localization.Get("newlevel_infoadd1") + " +" + (showLevel + 10).ToString() + " " + Localization.Get("newlevel_infoadd2"));
        }
    }

    public void PickUp()
    {
        Singleton<PlayerStat>.Instance.CountTurnExtra += showLevel + 10;
        Singleton<PlayerStat>.Instance.Diamonds += 10;
    }

}
