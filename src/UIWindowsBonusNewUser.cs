/*
 * Sets up the countdown timers of the new-user bonus window. On enable, the diamond timer gets the
 * player's whole bonus time, and each other timer gets that time minus its leftTime field. When a
 * timer finishes, its toggle is switched off.
 */
using UnityEngine;

public class UIWindowsBonusNewUser : MonoBehaviour
{
    public GameObject timerBonusMidas;
    public GameObject timerBonusExp;
    public GameObject timerBonusPick;
    public GameObject timerBonusMoves;
    public GameObject timerBonusDiamonds;

    public int leftTimeMidas;
    public int leftTimeExp;
    public int leftTimePick;
    public int leftTimeMoves;
    public int timeSecAllBonus=(60*60*24);

    private void OnEnable()
    {
        // The 86400-second default is replaced by the player's stored bonus time every time the
        // window opens.
        timeSecAllBonus = Singleton<PlayerStat>.Instance.TimeNewUserBonus;
        timerBonusDiamonds.GetComponent<CountDownTimer>().MyTimer = timeSecAllBonus;
        // For example, a bonus time of 86400 with leftTimeMidas 3600 starts the Midas timer at
        // 82800.
        timerBonusMidas.GetComponent<CountDownTimer>().MyTimer = timeSecAllBonus - leftTimeMidas;
        timerBonusExp.GetComponent<CountDownTimer>().MyTimer = timeSecAllBonus - leftTimeExp;
        timerBonusPick.GetComponent<CountDownTimer>().MyTimer = timeSecAllBonus - leftTimePick;
        timerBonusMoves.GetComponent<CountDownTimer>().MyTimer = timeSecAllBonus - leftTimeMoves;

        // Each handler is added only while its timer has none, so reopening the window does not
        // stack duplicate callbacks.
        if (timerBonusMidas.GetComponent<CountDownTimer>().onFinished == null)
        {
            timerBonusMidas.GetComponent<CountDownTimer>().onFinished += EndTimerBonusMidas;
        }
        if (timerBonusExp.GetComponent<CountDownTimer>().onFinished == null)
        {
            timerBonusExp.GetComponent<CountDownTimer>().onFinished += EndTimerBonusExp;
        }
        if (timerBonusPick.GetComponent<CountDownTimer>().onFinished == null)
        {
            timerBonusPick.GetComponent<CountDownTimer>().onFinished += EndTimerBonusPick;
        }
        if (timerBonusMoves.GetComponent<CountDownTimer>().onFinished == null)
        {
            timerBonusMoves.GetComponent<CountDownTimer>().onFinished += EndTimerBonusMoves;
        }
        if (timerBonusDiamonds.GetComponent<CountDownTimer>().onFinished == null)
        {
            timerBonusDiamonds.GetComponent<CountDownTimer>().onFinished += EndTimerBonusDiamonds;
        }
    }

    public void EndTimerBonusMidas()
    {
        timerBonusMidas.GetComponent<UIToggle>().value = false;
    }

    public void EndTimerBonusExp()
    {
        timerBonusExp.GetComponent<UIToggle>().value = false;
    }

    public void EndTimerBonusPick()
    {
        timerBonusPick.GetComponent<UIToggle>().value = false;
    }

    public void EndTimerBonusMoves()
    {
        timerBonusMoves.GetComponent<UIToggle>().value = false;
    }

    public void EndTimerBonusDiamonds()
    {
        timerBonusDiamonds.GetComponent<UIToggle>().value = false;
    }

}
