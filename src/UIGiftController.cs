/*
 * Lists the player's gifts from PlayerStat.gifts as numbered rows in a grid, capped at a limit of
 * 10 or 25. It also collects gifts, sends gifts to friends and buys a larger limit through
 * SocketScript. OnEnable builds the rows and the count label, and OnDisable destroys them.
 * Collecting a gift clears the rows and rebuilds them when the socket reports the gift status.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using HighlightingSystem;
using System.Timers;
using System.Linq;

public class UIGiftController : MonoBehaviour
{
    public UILabel Header;
    public UIGiftRow Template;
    public UIGrid Grid;
    public UIScrollStore ScrollStore;
    public UILabel LimitOfGifts;
    public int CurrentLimit;
    public GameObject EnerlageWindow;

    void Awake()
    {
        // The limit is 10 gifts until it has been extended, then 25. Read before OnEnable uses it.
        CurrentLimit = Singleton<PlayerStat>.Instance.LimitOfGiftNotExtended ? 10 : 25;
    }

    void OnEnable()
    {
        var gifts = Singleton<PlayerStat>.Instance.gifts;
        var rows = new List<UIGiftRow>();
        
        Debug.Log("OnEnable: " + gifts.Count);

        for (int i = 0; i < gifts.Count; i++)
        {
            var row = AddChild(Grid, Template);
            row.Id = gifts[i].UId;
            row.Number.text = (i + 1).ToString();
            row.Ration.text = "+" + gifts[i].Count;

            if (gifts[i].CanGet) // if can get gift
            {
                row.btnCollect.SetActive(false);
            }

            row.giftId = gifts[i].giftId;

            rows.Add(row);

            // Avatars are set only for senders found in the friends dictionary.
            if (Singleton<PlayerStat>.Instance.friends.ContainsKey(gifts[i].UId))
            {
                var friend = Singleton<PlayerStat>.Instance.friends[gifts[i].UId];

                if (friend != null && friend._urlAvatar != null)
                {
                    row.SetImageAvatar(friend._urlAvatar);
                }
            }

            // Stops after CurrentLimit rows. With a limit of 10 and 14 gifts, the rows for gifts 1
            // to 10 are made and the loop breaks at i = 9.
            if (i + 1 >= CurrentLimit)
                break;
        }

        // The scroll count and the label use the same capped count, so 14 gifts under a limit of
        // 10 show as 10 of 10.
        ScrollStore.countItem = Mathf.Min(gifts.Count, CurrentLimit);
        ScrollStore.enabled = true;
        LimitOfGifts.text = Localization.Get("friends_gift_count") + Mathf.Min(gifts.Count, CurrentLimit) + Localization.Get("hallofame_relic_from") + CurrentLimit;
        Grid.enabled = true;
    }

    void OnDisable()
    {
        for (int i = 0; i < Grid.transform.childCount; i++)
        {
            Transform child = Grid.transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    public void GetCurrentGift(GameObject row)
    {
        UIGiftRow giftRow = row.GetComponent<UIGiftRow>();
        if (giftRow != null)
        {
            long giftId = Convert.ToInt64(giftRow.giftId);
            Singleton<SocketScript>.Instance.GetGift(giftId);
            // The rows are removed now and rebuilt only when the status response arrives.
            OnDisable();

            SocketScript.ResponseStatusGifts rebuildRows = null;
            // Registered before the status request is sent. When it runs, it rebuilds the rows and
            // then sets OnResponseStatusGifts to null, which drops every handler and not only this
            // one.
            rebuildRows = (long timeleftsend, List<object> gifts) =>
            {
                OnEnable();
                Singleton<SocketScript>.Instance.OnResponseStatusGifts = null;
            };
            Singleton<SocketScript>.Instance.OnResponseStatusGifts += rebuildRows;
            Singleton<SocketScript>.Instance.GetGiftStatus();
        }
    }

    public void SendGiftToAllFriends()
    {
        // Sends to every key in the friends dictionary, but only when SendGiftTimeLeft is zero;
        // the gift status is requested either way.
        if (Singleton<PlayerStat>.Instance.SendGiftTimeLeft == 0)
        {
            Singleton<SocketScript>.Instance.SendGiftToFrindsMessage(Singleton<PlayerStat>.Instance.friends.Select(x => x.Key).ToArray());
        }

        Singleton<SocketScript>.Instance.GetGiftStatus();
    }

    public void EnerlageLimitOfGifts()
    {
        EnerlageWindow.SetActive(true);
        Singleton<GUIManager>.Instance.FadeWindowsFriends(true);
    }

    public void BuyLimit()
    {
        Singleton<SocketScript>.Instance.BuyGiftLimits();
        // Replaces any earlier OnResponseItemBuy handler and ignores its arguments; it refreshes
        // only the limit and the label, not the rows.
        Singleton<SocketScript>.Instance.OnResponseItemBuy = delegate(int type, int id, int status)
        {
            CurrentLimit = Singleton<PlayerStat>.Instance.LimitOfGiftNotExtended ? 10 : 25;
            LimitOfGifts.text = Localization.Get("friends_gift_count") + Mathf.Min(Singleton<PlayerStat>.Instance.gifts.Count, CurrentLimit) + Localization.Get("hallofame_relic_from") + CurrentLimit;
        };
        // Closes at once, without waiting for the purchase response.
        EnerlageWindow.SetActive(false);
        Singleton<GUIManager>.Instance.FadeWindowsFriends(false);
    }

    public void CloseEnerlageWindow()
    {
        EnerlageWindow.SetActive(false);
        Singleton<GUIManager>.Instance.FadeWindowsFriends(false);
    }

    private UIGiftRow AddChild(UIGrid parent, UIGiftRow instance)
    {
        GameObject go = Instantiate(instance.gameObject);
        parent.AddChild(go.transform);
        go.SetActive(true);
        go.transform.localScale = Vector3.one;
        return go.GetComponent<UIGiftRow>();
    }
}
