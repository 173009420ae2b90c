/*
 * Fills the user quest window from the player's active quest. On enable, InitializeInfo first
 * looks up its labels and sprites by child object name if they are not cached yet. It then builds
 * the NPC icon, title, text and reward text from keys that contain questID. When progress has
 * reached the target, it marks the quest inactive and unlocks the reward button; otherwise the
 * button stays disabled and the reward title is dimmed.
 */
using UnityEngine;

public class UserQuestManager : MonoBehaviour
{
    private UILabel labelWindows;
    private UILabel labelQuest;
    private UILabel labelReward;
    private UILabel labelRewardTitle;
    private UILabel labelRewardButton;
    private UISprite iconNPC;
    private UISprite iconReward;

    private void Start()
    {
        
    }

    private void OnEnable()
    {
        InitializeInfo();
    }

    private void FindFillingObjects()
    {
        if (GUIManager.testVersion)
        {
            Debug.Log("User Quest manager, поиск ссылок на объекты");
        }

        // Children are matched by exact name, and only active ones are searched because
        // includeInactive is not passed. A renamed or inactive child leaves its field unset.
        UILabel[] labels = base.gameObject.GetComponentsInChildren<UILabel>();

        foreach (UILabel label in labels)
        {
            if (label.name.Equals("LabelWindows"))
            {
                labelWindows = label;
            }
            else if (label.name.Equals("LabelRewardTitle"))
            {
                labelRewardTitle = label;
            }
            else if (label.name.Equals("LabelReward"))
            {
                labelReward = label;
            }
            else if (label.name.Equals("LabelRewardButton"))
            {
                labelRewardButton = label;
            }
            else if (label.name.Equals("Text1"))
            {
                labelQuest = label;
            }
        }

        UISprite[] sprites = base.gameObject.GetComponentsInChildren<UISprite>();

        foreach (UISprite sprite in sprites)
        {
            if (sprite.name.Equals("NPCIcon"))
            {
                iconNPC = sprite;
            }
            else if (sprite.name.Equals("RewardIcon"))
            {
                iconReward = sprite;
            }

        }

    }

    public void InitializeInfo()
    {
        // labelWindows serves as the cache marker, so the lookup runs again only while it is null.
        if(labelWindows==null)
        {
            FindFillingObjects();
        }
        // When no quest is active, nothing in the window is changed.
        if(Singleton<PlayerStat>.Instance.userQuestActive)
        {
            UserQuestInfo userQuestInfo = Singleton<PlayerStat>.Instance.userQuest;

            if(GUIManager.testVersion && iconNPC==null)
            {
                Debug.Log("iconNPC is null");
            }
            // Sprite names contain the id; for example, quest 3 uses usertask_npc3_web.
            iconNPC.spriteName = "usertask_npc" + userQuestInfo.questID+"_web";
            iconNPC.Update();

            string userName="";

            string questTitle = Localization.Get("usertask_quest" + userQuestInfo.questID);

            // The placeholder Username is replaced by the name saved in PlayerPrefs, or by a
            // localized fallback name when no name is saved.
            if(questTitle.Contains("Username"))
            {
                if(PlayerPrefs.HasKey("userName"))
                {
                    userName=PlayerPrefs.GetString("userName");
                    questTitle=questTitle.Replace("Username",userName);
                }
                else
                {
                    userName = Localization.Get("book_item11_title");
                    questTitle = questTitle.Replace("Username", userName);
                }
            }

            labelQuest.text =questTitle;
            // The UILocalize key is set along with the text, so both point at the same quest
            // string.
            labelWindows.GetComponent<UILocalize>().key = "usertask_quest" + userQuestInfo.questID + "_title";
            labelWindows.text = Localization.Get("usertask_quest" + userQuestInfo.questID + "_title");

            labelReward.GetComponent<UILocalize>().key = "usertask_reward" + userQuestInfo.questID;
            labelReward.text = Localization.Get("usertask_reward" + userQuestInfo.questID);

            // Progress at or past the target completes the quest, for example amountCur 5 of
            // amountAll 5. This also clears userQuestActive, so the next InitializeInfo leaves the
            // window unchanged.
            if (userQuestInfo.amountAll <= userQuestInfo.amountCur)
            {
                Singleton<PlayerStat>.Instance.userQuestActive =false;
                labelRewardButton.GetComponent<UILocalize>().key = "usertast_btn" + 2+"_reward";               
                // Alpha 1 shows the reward title at full opacity; the open case uses 100/255,
                // about 0.39.
                labelRewardTitle.color = new Color(labelRewardTitle.color.r, labelRewardTitle.color.g, labelRewardTitle.color.b, 255f / 255f);
                // The button's collider sits on the parent object of its label.
                labelRewardButton.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                labelRewardButton.GetComponent<UILocalize>().key = "usertast_btn" + 1 + "_reward";
                labelRewardTitle.color = new Color(labelRewardTitle.color.r, labelRewardTitle.color.g, labelRewardTitle.color.b, 100f / 255f);
                labelRewardButton.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
            }

            string iconSpriteName = string.Empty;

            // Ids outside 1 to 5 keep whatever sprite is already on the reward icon.
            switch(userQuestInfo.questID)
            {
                case 1:
                    iconSpriteName = "d_4";
                    break;
                case 2:
                    iconSpriteName = "moves_2";
                    break;
                case 3:
                    iconSpriteName = "ri_b_web";
                    break;
                case 4:
                    iconSpriteName = "power";
                    break;
                case 5:
                    iconSpriteName = "pk_3";
                    break;
            }

            if(iconSpriteName.Length>0)
            {
                iconReward.spriteName =iconSpriteName;
            }

        }


    }
}
