/*
 * Holds the data for one diamond pack in the store and turns it into display text. On enable it
 * shows or hides the bonus icon from the player's new-user bonus flag. When a store product id is
 * set and the player stats hold market items, it overwrites cost with the matching item's
 * price-and-currency string. The label properties choose localized strings by fixed keys or fall
 * back to the raw fields.
 */
using UnityEngine;

public class UIItemDiamondStore : MonoBehaviour
{
    public string title;
    public int count;
    public string cost;
    public string descriptionUp;
    public string descriptionDown;
    public int id;
    public int vote;
    public GameObject iconBonusDiamond;
    public string localizationKey;
    public string storeProductID;

    void OnEnable()
    {
        if (iconBonusDiamond != null)
        {
            iconBonusDiamond.SetActive(Singleton<PlayerStat>.Instance.NewUserBonus);
        }
        // An empty product id or an empty market list leaves cost at its inspector value. If
        // several market items share the id, the last one in the list wins.
        if (!string.IsNullOrEmpty(storeProductID) && Singleton<PlayerStat>.Instance.marketItemList.Count > 0)
        {
            foreach (UnityIAP.MarketItem mi in Singleton<PlayerStat>.Instance.marketItemList)
            {
                if (mi.productId.Equals(storeProductID))
                {
                    cost=mi.marketStringPriceAndCurrency;
                    Debug.Log("new price: "+mi.marketPrice+", "+mi.marketStringPriceAndCurrency+", "+mi.productId);
                }
            }
        }
    }

    public string labelInfoOne
    {
        get
        {
            // Any descriptionUp containing the fixed Russian text selects the info1 key; every
            // other text selects info3.
            if (descriptionUp.Contains("Нет"))
            {
                return Localization.Get("store_crystal_item_info1");
            }
            else
            {
                return Localization.Get("store_crystal_item_info3");
            }
        }
    }

    public string labelInfoTwo
    {
        get
        {
            // Only a descriptionDown containing the fixed Russian text is replaced by a localized
            // string; any other text is shown as it is.
            if (descriptionDown.Contains("бонуса"))
            {
                return Localization.Get("store_crystal_item_info2");
            }
            else
            {
                return descriptionDown;
            }
        }
    }

    public string labelTitle
    {
        get
        {
            // A non-empty localizationKey takes precedence over the plain title.
            if (localizationKey.Length > 0)
            {
                return Localization.Get(localizationKey);
            }
            else
            {
                return title;
            }
        }
    }

    public string labelPrice
    {
        get
        {
            return cost;
        }
    }
}
