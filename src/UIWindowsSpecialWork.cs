/*
 * Shows the state of four special tasks from the flags in the VK manager's specialWorks array,
 * where 1 means done. A done task's toggle is enabled and checked, and for tasks 0, 1 and 3 its
 * collider is switched off. An open task is unchecked, its toggle is disabled and, except for task
 * 2, its collider is enabled. Once all four are done, the pick button's color tween plays backward
 * and its collider is enabled.
 */
using UnityEngine;

public class UIWindowsSpecialWork : MonoBehaviour
{
    public GameObject[] tabsWorks;
    public GameObject buttonPick;

    public void Update()
    {
    }

    public void UpdateData()
    {
        // Each block reads a fixed index, so tabsWorks and specialWorks both need at least four
        // entries.
        if (Singleton<VKManager>.Instance.specialWorks[0] == 1)
        {
            tabsWorks[0].GetComponent<UIToggle>().enabled = true;
            tabsWorks[0].GetComponent<UIToggle>().value = true;
            tabsWorks[0].GetComponent<Collider>().enabled = false;
        }
        else
        {
            tabsWorks[0].GetComponent<UIToggle>().value = false;
            tabsWorks[0].GetComponent<Collider>().enabled = true;
            tabsWorks[0].GetComponent<UIToggle>().enabled = false;
        }

        if (Singleton<VKManager>.Instance.specialWorks[1] == 1)
        {
            tabsWorks[1].GetComponent<UIToggle>().enabled = true;
            tabsWorks[1].GetComponent<UIToggle>().value = true;
            tabsWorks[1].GetComponent<Collider>().enabled = false;
        }
        else
        {
            tabsWorks[1].GetComponent<UIToggle>().value = false;
            tabsWorks[1].GetComponent<Collider>().enabled = true;
            tabsWorks[1].GetComponent<UIToggle>().enabled = false;
        }

        // Task 2 never has its collider changed, unlike the other three tasks.
        if (Singleton<VKManager>.Instance.specialWorks[2] == 1)
        {
            tabsWorks[2].GetComponent<UIToggle>().enabled = true;
            tabsWorks[2].GetComponent<UIToggle>().value = true;
        }
        else
        {
            tabsWorks[2].GetComponent<UIToggle>().value = false;
            tabsWorks[2].GetComponent<UIToggle>().enabled = false;
        }

        if (Singleton<VKManager>.Instance.specialWorks[3] == 1)
        {
            tabsWorks[3].GetComponent<UIToggle>().enabled = true;
            tabsWorks[3].GetComponent<UIToggle>().value = true;
            tabsWorks[3].GetComponent<Collider>().enabled = false;
        }
        else
        {
            tabsWorks[3].GetComponent<UIToggle>().value = false;
            tabsWorks[3].GetComponent<Collider>().enabled = true;
            tabsWorks[3].GetComponent<UIToggle>().enabled = false;
        }

        // The pick button is only unlocked here; this method never locks it again when a flag is
        // not 1.
        if (Singleton<VKManager>.Instance.specialWorks[0] == 1 && Singleton<VKManager>.Instance.specialWorks[1] == 1 && Singleton<VKManager>.Instance.specialWorks[2] == 1 && Singleton<VKManager>.Instance.specialWorks[3] == 1)
        {
            buttonPick.GetComponent<TweenColor>().Play(false);
            buttonPick.GetComponent<Collider>().enabled = true;
        }        
    }

    public void OnEnable()
    {
        // Reaching level 2 marks task 2 as done before the tabs are refreshed.
        if (Singleton<PlayerStat>.Instance.Level >= 2)
        {
            Singleton<VKManager>.Instance.specialWorks[2] = 1;
        }
        UpdateData();
    }

    
}
