/*
 * Plain data for the player's active quest: its id, target and current progress, the reward, and
 * their type codes.
 */
using UnityEngine;

public class UserQuestInfo
{
    public int questID;
    public int amountAll;
    public int amountCur;
    public int amountType;
    public int reward;
    public int rewardType;
}
