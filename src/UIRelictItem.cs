/*
 * Holds the data for one relic entry: texts, cost, timer references, found flags, an id and
 * localization keys.
 */
using UnityEngine;

public class UIRelictItem : MonoBehaviour
{
    public string title;
    public string description;
    public int cost;
    public string time;
    private int _secondLife;

    /// <summary>
    /// Looked up from the localization keys on every read, not cached.
    /// </summary>
    public string labelTitle { get { return Localization.Get(localizationTitle); } }
    public string labelDesc { get { return Localization.Get(localizationDesc); } }

    public CountDownTimer countDownTimer;
    public UILabel timeLabel;
    public string timeLife;

    public bool isFinded;
    public bool isNotFinded;

    public UIToggle uiToggle;

    public int id;

    public string localizationTitle;
    public string localizationDesc;

    void Start()
    {

    }

    void Update()
    {

    }
}
