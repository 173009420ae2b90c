/*
 * Shows the chat messages stored in PlayerStat.ChatMessages as rows in an NGUI grid, and sends new
 * messages over the socket with a five-second cooldown. Start turns the chat on when a vk_user or
 * fb_user key is stored, and sets the socket's chat handler to call OnEnable. OnEnable adds rows
 * only for messages whose messageProcessed flag is false. OnDisable destroys every row, forgets
 * senders and clears the flags, so the next OnEnable rebuilds the whole list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using HighlightingSystem;
using System.Timers;

public class UIChatController : MonoBehaviour
{
    public UIMessageRow Template;
    public GameObject EnabledPanel;
    public GameObject DisablePanel;
    public GameObject ChatBlinkPanel;

    public UIGrid Grid;

    public UIButton SendButton;
    public UIInput InputText;

    /// <summary>
    /// Starts five seconds in the past, so Update allows sending right away.
    /// </summary>
    private DateTime lastSendDate = DateTime.Now - new TimeSpan(0, 0, 0, 5);

    /// <summary>
    /// Maps a sender UId to the first row made for that sender since the last OnDisable; later
    /// messages from that sender copy its name and avatar.
    /// </summary>
    private readonly Dictionary<string, UIMessageRow> curretRows = new Dictionary<string, UIMessageRow>();

    void Start()
    {
        if (PlayerPrefs.HasKey("vk_user") || PlayerPrefs.HasKey("fb_user")) // if autorized
        {
            Singleton<PlayerStat>.Instance.IsChatEnabled = true;

            if(GUIManager.testVersion)
                Debug.Log("IsChatEnabled");
        }

        EnabledPanel.SetActive(Singleton<PlayerStat>.Instance.IsChatEnabled);
        DisablePanel.SetActive(!Singleton<PlayerStat>.Instance.IsChatEnabled);


        // Assignment replaces any earlier handler. The message arguments are ignored, because
        // OnEnable reads new messages from PlayerStat.ChatMessages.
        Singleton<SocketScript>.Instance.OnChatMessage = (string id, string msg, string uName, string ulrAvatar) =>
        {
            OnEnable();
        };
    }

    /// <summary>
    /// Without a stored vk_user or fb_user key it opens the GUIManager top screen and leaves the
    /// chat off; otherwise it enables the chat and swaps the panels.
    /// </summary>
    public void BuyVote()
    {
        if (!PlayerPrefs.HasKey("vk_user") && !PlayerPrefs.HasKey("fb_user"))
        {
            Singleton<GUIManager>.Instance.ShowScreenTop();
            return;
        }


        Singleton<PlayerStat>.Instance.IsChatEnabled = true;
        if (Singleton<PlayerStat>.Instance.IsChatEnabled)
        {
            EnabledPanel.SetActive(Singleton<PlayerStat>.Instance.IsChatEnabled);
            DisablePanel.SetActive(!Singleton<PlayerStat>.Instance.IsChatEnabled);
        }
    }

    public void onOrderSuccess(string orderId)
    {
        Singleton<PlayerStat>.Instance.IsChatEnabled = true;
        EnabledPanel.SetActive(Singleton<PlayerStat>.Instance.IsChatEnabled);
        DisablePanel.SetActive(!Singleton<PlayerStat>.Instance.IsChatEnabled);
    }

    public void onOrderFail()
    {
        if (GUIManager.testVersion)
            Debug.Log("onOrderFail");
    }

    public void onOrderCancel()
    {
        if (GUIManager.testVersion)
            Debug.Log("onOrderCancel");
    }

    /// <summary>
    /// Polls check every 0.2 seconds and runs action once, on the first poll where check is true;
    /// if check is already true, action runs before StartCoroutine returns.
    /// </summary>
    IEnumerator CheckAndDo(Func<bool> check, Action action)
    {
        while (!check())
        {
            yield return new WaitForSeconds(0.2f);
        }

        action();
        yield return null;
    }

    void OnEnable()
    {
        if (ChatBlinkPanel != null)
        {
            Animator anim = ChatBlinkPanel.GetComponent<Animator>();
            if (anim != null)
                anim.SetBool("BlinkBool", false);
        }

        var unprocessedMessages = new Dictionary<string, UIMessageRow>();

        foreach (var msg in Singleton<PlayerStat>.Instance.ChatMessages)
        {
            if(GUIManager.testVersion)
                Debug.Log("msg: " + msg);
            if (!msg.messageProcessed) // if algorytm is not show message
            {
                // Set before the row is built, so later OnEnable calls from the chat handler skip
                // this message until OnDisable clears the flags.
                msg.messageProcessed = true;

                UIMessageRow newRow = AddChild(Grid, Template);
                newRow.Name.text = msg.UId;
                newRow.Message.text = msg.Message;

                // A sender who already has a row gets the name and avatar copied from that first
                // row. The copy waits until the first row's avatar texture exists, unless that row
                // has no avatar to load.
                UIMessageRow firstRow = null;
                if (curretRows.TryGetValue(msg.UId, out firstRow))
                {
                    var messageText = msg.Message;
                    StartCoroutine(CheckAndDo(() => { return firstRow.Avatar.mainTexture != null || string.IsNullOrEmpty(firstRow.urlAvatar); }, () =>
                    {
                        newRow.Name.text = firstRow.Name.text.Length > 8 ? firstRow.Name.text.Remove(8) : firstRow.Name.text;
                        // The [E0E0E0]...[-] markup is NGUI colour syntax that tints the sender
                        // name light grey.
                        newRow.Message.text = string.Format("[E0E0E0]{0}:[-]  {1}", msg.uname, messageText);
                        newRow.Avatar.mainTexture = firstRow.Avatar.mainTexture;
                        newRow.Avatar.aspectRatio = firstRow.Avatar.aspectRatio;
                        newRow.Avatar.height = firstRow.Avatar.height;
                        newRow.Avatar.width = firstRow.Avatar.width;
                        // The grid is laid out again here because this row fills in after OnEnable
                        // has already repositioned it.
                        newRow.gameObject.SetActive(true);
                        Grid.Reposition();
                        Debug.Log("exist msg");
                        msg.messageProcessed = true;
                    }));
                }
                else
                {
                    unprocessedMessages.Add(msg.UId, newRow);
                    curretRows.Add(msg.UId, newRow);

                    // Names longer than eight characters are cut to their first eight, so
                    // "abcdefghij" becomes "abcdefgh"; the message line still uses the full uname.
                    curretRows[msg.UId].Name.text = msg.uname.Length > 8 ? msg.uname.Remove(8) : msg.uname;
                    curretRows[msg.UId].Message.text = string.Format("[E0E0E0]{0}:[-]  {1}", msg.uname, msg.Message);

                    if (!string.IsNullOrEmpty(msg.imageUrl))
                    {
                        // Other rows from this sender wait in CheckAndDo for the texture this
                        // download sets.
                        curretRows[msg.UId].SetImageAvatar(msg.imageUrl);
                    }

                    curretRows[msg.UId].gameObject.SetActive(true);

                    if (GUIManager.testVersion)
                        Debug.Log("new row message");
                }
            }
        }

        Grid.Reposition();
    }

    void OnDisable()
    {
        // Remove old rows
        for (int i = 0; i < Grid.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and the indices stay the
            // same while this loop runs.
            Transform child = Grid.transform.GetChild(i);
            Destroy(child.gameObject);
        }

        curretRows.Clear();

        // Clearing every flag makes the next OnEnable rebuild rows for all stored messages, which
        // matches the grid emptied above.
        if (Singleton<PlayerStat>.Instance != null)
        {
            // reset flags messageProcessed
            foreach (var message in Singleton<PlayerStat>.Instance.ChatMessages)
            { message.messageProcessed = false; }
        }
    }

    private UIMessageRow AddChild(UIGrid parent, UIMessageRow instance)
    {
        GameObject go = Instantiate(instance.gameObject);
        parent.AddChild(go.transform);
        go.transform.localScale = Vector3.one;
        return go.GetComponent<UIMessageRow>();
    }

    void Update()
    {
        if ((DateTime.Now - lastSendDate) < new TimeSpan(0, 0, 0, 5))
        {
            SendButton.isEnabled = false;

            // Заблокировать ввод сообщения
            InputText.enabled = false;
            // Shows the remaining whole seconds, truncated. For a message sent 2.3 seconds ago,
            // the difference is -2.7 seconds, its Seconds part is -2, and Abs gives 2.
            InputText.label.text = Localization.Get("chat_maywrite") + Mathf.Abs((DateTime.Now - (lastSendDate + new TimeSpan(0, 0, 0, 5))).Seconds) + Localization.Get("chat_seconds");
        }
        else
        {
            SendButton.isEnabled = InputText.value.Length > 0;
            InputText.enabled = true;
            InputText.defaultText = Localization.Get("chat_inputmessage");
        }
    }

    public void OnChangeMessage(string msg)
    {
        SendButton.isEnabled = msg.Length > 0;
    }

    public void OnSendMessage(string msg)
    {
        if (GUIManager.testVersion)
            Debug.LogWarning("OnSendMessage -> " + msg);
        // Starts the cooldown that Update enforces, then clears the input before the text goes to
        // the socket.
        lastSendDate = DateTime.Now;
        InputText.value = string.Empty;
        Singleton<SocketScript>.Instance.SendChatMessage(msg);
    }
}
