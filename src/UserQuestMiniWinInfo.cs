using UnityEngine;

// The small quest panel on the map: the quest's title and how far the player has got.
public class UserQuestMiniWinInfo : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelProgress;

    private void OnEnable()
    {
        InitializeInfo();
    }

    public void InitializeInfo()
    {
        UserQuestInfo quest = Singleton<PlayerStat>.Instance.userQuest;
        if (quest == null)
            return;
        labelTitle.text = Localization.Get("usertask_quest" + quest.questID + "_title");
        labelProgress.text = Mathf.Min(quest.amountCur, quest.amountAll) + "/" + quest.amountAll;
    }
}
