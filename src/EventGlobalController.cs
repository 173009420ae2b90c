/*
 * Fills the global event panel from one server update.
 */
using UnityEngine;

// Global event panel: the event's stage, the shared and the player's own progress, and the reward.
public class EventGlobalController : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelGlobal;
    public UISlider sliderGlobal;
    public UILabel labelUser;
    public UISlider sliderUser;
    public UILabel labelReward;
    public GameObject userCompleted;

    public void SetState(int state, int globalcurrent, int globalmax, int usercurrent, int usermax, int userreward, int usercompleted)
    {
        // The name is localised by stage: stage 2 reads "global_event2_name".
        labelName.text = Localization.Get("global_event" + state + "_name");
        labelGlobal.text = globalcurrent + "/" + globalmax;
        // Progress is current over max, and 0 when max is 0 or less: 30 of 120 gives 0.25.
        sliderGlobal.value = globalmax > 0 ? (float)globalcurrent / globalmax : 0f;
        labelUser.text = usercurrent + "/" + usermax;
        sliderUser.value = usermax > 0 ? (float)usercurrent / usermax : 0f;
        labelReward.text = userreward.ToString();
        // The completed mark shows for any positive flag.
        userCompleted.SetActive(usercompleted > 0);
    }
}
