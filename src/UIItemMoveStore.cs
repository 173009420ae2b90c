/*
 * Data for one move pack in the store, exposing localized labels. The bonus line depends on
 * whether descriptionUp holds the fixed no-bonus text, and the title comes from localizationKey
 * when it is non-empty, else from title.
 */
using UnityEngine;

public class UIItemMoveStore : MonoBehaviour
{
    public string title;
    public int count;
    public string cost;
    public string descriptionUp;
    public string descriptionDown;
    public int id;
    public string nameSprite;
    public string localizationKey;

    public string labelInfoOne
    {
        get
        {
            if (descriptionUp.Contains("Нет бонуса"))
            {
                return Localization.Get("store_bonus_not");
            }
            else
            {
                return Localization.Get("store_bonus_turn");
            }
        }
    }

    public string labelTitle
    {
        get
        {
            if(localizationKey.Length>0)
            {
                return Localization.Get(localizationKey);
            }
            else
            {
                return title;
            }
            
        }
    }

}
