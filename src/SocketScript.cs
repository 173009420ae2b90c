/*
 * Keeps a TCP session with the game server open, turns game actions into JSON requests, and routes
 * the server's replies to the game's singleton managers. Requests are built from string.Format
 * templates and go through SendToServer to the TCPConnection component that Awake attaches. Each
 * frame, Update first tries to connect and log in when the socket is not ready, then
 * SocketResponse reads one incoming message, parses it with MiniJSON and dispatches on its "msgid"
 * field. The handlers update PlayerStat, GameState, GUIManager and other managers, or invoke the
 * public callback delegates. Tile positions travel as a chunk id, a tile id and a depth, which
 * several handlers turn back into world coordinates using StaticData sizes that the login reply
 * sets. Application pause and quit hooks flush turn counts, schedule local notifications, and
 * close or reopen the socket.
 */
using UnityEngine;
using InfiniteWorld;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using game.battle;
using System.Linq;

/// <summary>
/// Request methods here only send. Any result arrives later through SocketResponse on some
/// following frame, so callers must not expect PlayerStat or GUI state to have changed when a
/// request method returns.
/// </summary>
public class SocketScript : Singleton<SocketScript>
{
    /// <summary>
    /// Created in Awake. Every send in this class goes through SendToServer into this connection,
    /// and every read goes through SocketResponse.
    /// </summary>
    public TCPConnection myTCP;
    /// <summary>
    /// Holds the raw text of the message read on the current frame. SocketResponse overwrites it
    /// every frame.
    /// </summary>
    private string serverMsg;
    public string msgToServer;
    /// <summary>
    /// Used directly by the destroytile, tilestate and objectspawn handlers. Other handlers reach
    /// the same type through Singleton&lt;SampleInfiniteWorldGame&gt;.
    /// </summary>
    public SampleInfiniteWorldGame sampleInfiniteWorldGame;
    public string idPlayer = "12345";
    /// <summary>
    /// Filled by the findmine and joingame handlers with the chunk-id text that comes before the
    /// '-' in their "position" string.
    /// </summary>
    public string idChank;
    public bool startLoginEditor;
    public bool isTwoPlayer;
    
    /// <summary>
    /// Created lazily by the first playerstats reply. Until then, BuyCristalOnMobile sends its
    /// immunity ping but starts no purchase.
    /// </summary>
    private UnityIAP.IAP iapManager;

    // Attempt to check for no internet connection

    const float RetryTime = 2.0f;
    /// <summary>
    /// Seconds left before Update may try to connect again. A failed attempt sets it to RetryTime,
    /// and each frame that skips the connect branch subtracts deltaTime, so the value can go
    /// negative while connected.
    /// </summary>
    private float RetryAfterTime = 0;
    /// <summary>
    /// Gate for automatic reconnection. A failed attempt clears it, so Update stops retrying until
    /// Reconnect sets it to true again.
    /// </summary>
    bool Accept = true;

    public SocketScript()
    {
    }

    private void Awake()
    {
        // The connection component is added in Awake so that it exists before Start and Update
        // touch myTCP.
        myTCP = gameObject.AddComponent<TCPConnection>();
    }

    // Use this for initialization
    void Start()
    {
        // Only prepares the socket. The actual Connect call happens in Update once socketReady is
        // false and the retry timer has run out.
        myTCP.setupSocket();
    }

    public void Login(string id, int status)
    {
        // 19 is the fallback version when no analytics object exists. Otherwise bundleVersion is
        // parsed with int.Parse, which throws unless the string is a plain integer.
        int version = 19;
        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            version = int.Parse(Singleton<GUIManager>.Instance.analyticsObj.bundleVersion);

        if (GUIManager.testVersion)
            Debug.Log("login: " + id);

        // Doubled braces produce literal JSON braces in string.Format. The id is placed inside
        // quotes without escaping, while version and status are written as bare numbers.
        string message = string.Format(@"{{ ""uid"" : ""{0}"", ""msgid"" : ""login"", ""version"" : {1} , ""client"" : 2, ""status"" : {2} }}", id, version, status);

        SendToServer(message);

        // LoginedId is recorded as soon as the request is queued, before the server's login reply
        // is seen.
        Singleton<PlayerStat>.Instance.LoginedId = id;
    }

    /// <summary>
    /// Sends a keep-alive ping every waitTime seconds for as long as the coroutine runs. The first
    /// ping goes out only after a full wait.
    /// </summary>
    IEnumerator Ping(float waitTime)
    {
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            // A failed send ends up closing the socket rather than ending the coroutine, so the
            // loop keeps waiting and pinging afterwards.
            try
            {
                PingWithImmunity(false);
            }
            catch (System.Exception)
            {
                myTCP.closeSocket();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Connection attempts happen only while the socket is down and the retry delay has
        // elapsed. Otherwise the delay counts down in the else branch.
        if (!myTCP.socketReady && RetryAfterTime <= 0)
        {
            try
            {
                // When an earlier attempt failed, Accept stays false, and this branch then does
                // nothing on each frame until Reconnect restores it.
                if (Accept)
                {
                    Singleton<GUIManager>.Instance.ShowReconnectionWindow(false);
                    // The order matters: the socket is set up, connected, then the login is sent,
                    // and only after that does the 300-second ping loop start.
                    myTCP.setupSocket();
                    myTCP.Connect();
                    // In the web player no device-id login is sent here, so some other caller must
                    // log in.
                    if (!Application.isWebPlayer)
                        Login(SystemInfo.deviceUniqueIdentifier, 1);
                    // Each pass that reaches this line starts a further Ping coroutine, including
                    // passes after a reconnect.
                    StartCoroutine(Ping(300));
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from setup, connect or login shows the reconnection window, waits
                // RetryTime (2 seconds), and disables automatic retries by clearing Accept.
                Debug.LogError("Connection fail " + ex.Message);
                Singleton<GUIManager>.Instance.ShowReconnectionWindow(true);
                RetryAfterTime = RetryTime;
                Accept = false;
            }
        }
        else
        {
            RetryAfterTime -= Time.deltaTime;
        }
        // Incoming data is polled every frame, whichever connection branch ran above.
        SocketResponse();
    }

    public void GetNewBonus()
    {
        // No fields besides msgid. The server's "newbonus" reply is handled in SocketResponse,
        // where it sets TimeNewUserBonus.
        string message = string.Format(@"{{""msgid"" : ""newbonus""}}");
        SendToServer(message);
    }

    public void GetDayBonus()
    {
        // The reply with the same msgid stores its "count" in PlayerStat.DayWinDiamond.
        string message = string.Format(@"{{""msgid"" : ""dailybonus""}}");
        SendToServer(message);
    }

    public void GetSpecialBonus()
    {
        string message = string.Format(@"{{""msgid"" : ""specialbonus""}}");
        SendToServer(message);
    }

    public void BuyItemPick()
    {
        // The item id comes from the UI element that raised the current event. This method is
        // therefore meant to be called from a UIEventTrigger handler on a UIItemPickStore.
        int typeItem = UIEventTrigger.current.GetComponent<UIItemPickStore>().id;

        bool isBuy = false;
        // Inventory entries are strings of the form "type-id-seconds". For example, "2-3-3600" is
        // type code 2, id 3 and 3600 seconds. A match with type 2 and the clicked id marks the
        // pick as already owned. The loop does not break, so every entry is still parsed.
        foreach (var item in Singleton<PlayerStat>.Instance.Items)
        {
            string itemString = (string)item;
            int typeItemInInventory = int.Parse(itemString.Split(new char[] { '-' })[0]);
            int idItemInventory = int.Parse(itemString.Split(new char[] { '-' })[1]);
            int estimatedTimeSeconds = int.Parse(itemString.Split(new char[] { '-' })[2]);
            if (typeItemInInventory == 2 && typeItem == idItemInventory)
                isBuy = true;
        }

        // The buy request goes out only when the pick is not owned, while the analytics screen
        // below is logged in both cases.
        if (!isBuy)
        {
            string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", (int)ItemsType.PICK, typeItem);
            SendToServer(message);
        }

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buyitem" + typeItem);
    }

    public void BuyItemMoves()
    {
        // While the store flag is set, the method leaves at once, sending nothing and logging no
        // analytics.
        if (Singleton<GUIManager>.Instance.openedStore)
        {
            return;
        }

        int typeItem = UIEventTrigger.current.GetComponent<UIItemMoveStore>().id;
        
        bool isBuy = false;
        foreach (var item in Singleton<PlayerStat>.Instance.Items)
        {
            string itemString = (string)item;
            int typeItemInInventory = int.Parse(itemString.Split(new char[] { '-' })[0]);
            int idItemInventory = int.Parse(itemString.Split(new char[] { '-' })[1]);
            int estimatedTimeSeconds = int.Parse(itemString.Split(new char[] { '-' })[2]);
            // Move packs are matched against inventory type code 1.
            if (typeItemInInventory == 1 && typeItem == idItemInventory)
                isBuy = true;
        }

        if (!isBuy)
        {

            // HitTile is sent first, so the server receives the pending turn count before the move
            // purchase.
            HitTile();
            string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", (int)ItemsType.MOVE, typeItem);
            SendToServer(message);

        }

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buymoves" + typeItem);
    }

    public void BuyGiftLimits()
    {
        // Fixed id 2 under inventory type code 4. A successful buyitem reply for PURCHASED with id
        // 2 clears LimitOfGiftNotExtended.
        int typeItem = 2;

        bool isBuy = false;
        foreach (var item in Singleton<PlayerStat>.Instance.Items)
        {
            string itemString = (string)item;
            int typeItemInInventory = int.Parse(itemString.Split(new char[] { '-' })[0]);
            int idItemInventory = int.Parse(itemString.Split(new char[] { '-' })[1]);
            int estimatedTimeSeconds = int.Parse(itemString.Split(new char[] { '-' })[2]);
            if (typeItemInInventory == 4 && typeItem == idItemInventory)
                isBuy = true;
        }

        if (!isBuy)
        {
            string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", (int)ItemsType.PURCHASED, typeItem);
            SendToServer(message);
        }

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buygiftlimit" + typeItem);
    }

    public void BuyChatAccess()
    {
        // Fixed id 1 under inventory type code 4. A successful reply for PURCHASED with id 1 sets
        // IsChatEnabled.
        int typeItem = 1;

        bool isBuy = false;
        foreach (var item in Singleton<PlayerStat>.Instance.Items)
        {
            string itemString = (string)item;
            int typeItemInInventory = int.Parse(itemString.Split(new char[] { '-' })[0]);
            int idItemInventory = int.Parse(itemString.Split(new char[] { '-' })[1]);
            int estimatedTimeSeconds = int.Parse(itemString.Split(new char[] { '-' })[2]);
            if (typeItemInInventory == 4 && typeItem == idItemInventory)
                isBuy = true;
        }

        if (!isBuy)
        {
            string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", (int)ItemsType.PURCHASED, typeItem);
            SendToServer(message);
        }

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buychat");
    }

    public void BuyItemBuff()
    {
        int typeItem = UIEventTrigger.current.GetComponent<UIItemBuffStore>().id;

        bool isBuy = false;
        foreach (var item in Singleton<PlayerStat>.Instance.Items)
        {
            string itemString = (string)item;
            int typeItemInInventory = int.Parse(itemString.Split(new char[] { '-' })[0]);
            int idItemInventory = int.Parse(itemString.Split(new char[] { '-' })[1]);
            int estimatedTimeSeconds = int.Parse(itemString.Split(new char[] { '-' })[2]);
            // Unlike the other buy methods, the type is compared with the ItemsType.BUFF value
            // instead of a literal code.
            if (typeItemInInventory == (int)ItemsType.BUFF && typeItem == idItemInventory)
                isBuy = true;
        }

        if (!isBuy)
        {
            string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", (int)ItemsType.BUFF, typeItem);
            SendToServer(message);
        }
        
        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buybuff" + typeItem);
    }

    public void BuyItemConsumable()
    {
        int typeItem = UIEventTrigger.current.GetComponent<UIItemConsumableStore>().id;

        // Consumables skip the inventory scan. isBuy stays false, so the buy request is sent on
        // every call.
        bool isBuy = false;

        if (!isBuy)
        {
            string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", (int)ItemsType.CONSUMABLE, typeItem);
            SendToServer(message);
        }

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogScreen("buyconsumable" + typeItem);
    }

    public void BuyItemDungeon()
    {
        int typeItem = 5;
        int typeDungeon = 1;

        // The type (5) and the dungeon id (1) are literals, not taken from ItemsType or from the
        // UI.
        string message = string.Format(@"{{""msgid"" : ""buyitem"",""type"" : {0}, ""id"" : {1}}}", typeItem, typeDungeon);
        SendToServer(message);
    }

    public void Joingame()
    {
        string message = string.Format(@"{{""msgid"" : ""joingame""}}");
        SendToServer(message);
    }

    public void GetMine(int idMine)
    {
        // Subscribes to updates for one mine. The server answers with messages such as
        // tilestatemine and tilesinmine, which are passed to MinesController.
        string message = string.Format(@"{{""msgid"" : ""observemine"", ""id"" : {0}}}", idMine);
        SendToServer(message);
    }

    public void RemoveMine(int idMine)
    {
        // Counterpart of GetMine; sends the same mine id to stop observing it.
        string message = string.Format(@"{{""msgid"" : ""removeobservermine"", ""id"" : {0}}}", idMine);
        SendToServer(message);
    }

    public void DestroyTileMine(Scripts.MineEngine.Tile tile)
    {
        // Position is sent as [mineId, tileId, depth], the same order that the destroytilemine
        // handler reads back.
        string message = string.Format(@"{{""msgid"" : ""destroytilemine"", ""position"" : [{0},{1},{2}]}}", tile.MineId, tile.TileId, tile.CurrentDepth);
        SendToServer(message);

        // Blocks and Exp are changed locally at once, without waiting for the server. Exp grows by
        // the current buff multiplier.
        Singleton<GameState>.Instance.Blocks--;
        Singleton<PlayerStat>.Instance.Exp += Singleton<BuffManager>.Instance.multiplierExp;
    }

    public void GetChank(Point worldQuadrant)
    {
        // countChank is the number of chunks along one side of the map. Adding countChank/2-1
        // shifts local quadrants, which are centred on zero, into non-negative server indices.
        int countChank = StaticData.sizeMap / StaticData.RowsInAMap;
        worldQuadrant = new Point(worldQuadrant.X + (countChank/2-1), worldQuadrant.Y + (countChank / 2 - 1));
        // Multiplying and dividing by the same nonzero size cancels out, so row and column equal
        // the shifted X and Y.
        int row = worldQuadrant.X * StaticData.ColumnsInAMap / StaticData.ColumnsInAMap;
        int column = worldQuadrant.Y * StaticData.RowsInAMap / StaticData.RowsInAMap;

        // Row-major id. For example, if countChank were 50, quadrant (0,0) shifts to (24,24) and
        // gives 24 + 50*24 = 1224.
        int idChank = row + countChank * column;

        string message = string.Format(@"{{""msgid"" : ""observechunk"", ""id"" : {0}}}", idChank);

        SendToServer(message);
    }

    public void RemoveChank(Point worldQuadrant)
    {
        // Uses fixed values: an offset of 24 and a width of 50 chunks. Quadrant (0,0) maps to id
        // 1224 and quadrant (-24,-24) maps to id 0.
        worldQuadrant = new Point(worldQuadrant.X + 24, worldQuadrant.Y + 24);
        int countChank = 50;
        int row = worldQuadrant.X * 10 / 10;
        int column = worldQuadrant.Y * 10 / 10;

        int idChank = row + countChank * column;

        string message = string.Format(@"{{""msgid"" : ""removeobserverchunk"", ""ids"" : [{0}]}}", idChank);

        SendToServer(message);
    }

    /// <summary>
    /// Batch form: builds one removeobserverchunk message whose "ids" array holds every chunk id,
    /// using the same fixed 24 offset and 50-chunk width.
    /// </summary>
    public void RemoveChank(List<Point> chanks)
    {
        int countChank = 50;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (var item in chanks)
        {
            Point worldQuadrant = new Point(item.X + 24, item.Y + 24);
            int row = worldQuadrant.X * 10 / 10;
            int column = worldQuadrant.Y * 10 / 10;

            int idChank = row + countChank * column;
            builder.Append(idChank);
            builder.Append(',');
        }

        // The trailing comma is dropped by removing the last character, so the list is expected to
        // hold at least one point.
        builder.Remove(builder.Length - 1, 1);
        string message = string.Format(@"{{""msgid"" : ""removeobserverchunk"", ""ids"" : [{0}]}}", builder.ToString());

        SendToServer(message);
    }

    public void GetMovesState()
    {
        string message = string.Format(@"{{""msgid"" : ""movesstate""}}");
        SendToServer(message);
    }

    public void DestroyTile(Tile tile)
    {
        // The server chunk id comes from Utils rather than from the offset formula used in
        // GetChank.
        int chunkId = Utils.ConvertLocalChankToServer(tile.Chank.WorldQuadrant);
        Vector2 position = tile.Index;
        // tileId packs the tile's in-chunk index in row-major order over 10 columns. For example,
        // index (3,7) gives 3 + 10*7 = 73.
        int x = (int)(position.x * 10 / 10);
        int y = (int)(position.y * 10 / 10);
        int tileId = x + 10 * y;
        // Produces "chunkId,tileId,layer", which is inserted into a JSON array literal below.
        string serverPosition = chunkId + "," + tileId + "," + tile.CurrentLayerIndex;
        string message = string.Format(@"{{""msgid"" : ""destroytile"", ""position"" : [{0}]}}", serverPosition);
        SendToServer(message);

        // Local counters change first, then HitTile reports and resets the turn counter, then the
        // GUI tallies the tile by its layer.
        Singleton<GameState>.Instance.Blocks--;
        Singleton<PlayerStat>.Instance.Exp += Singleton<BuffManager>.Instance.multiplierExp;
        HitTile();

        Singleton<GUIManager>.Instance.AmountTile(tile.CurrentLayerIndex);
    }

    public void HitTile()
    {
        // Reports the turns played since the previous call. Resetting the counter right after
        // ensures that each turn is reported only once.
        string message = string.Format(@"{{""msgid"" : ""hittile"", ""moves"" : {0}}}", Singleton<CameraController>.Instance.CountCurrentTurn);
        SendToServer(message);

        Singleton<CameraController>.Instance.CountCurrentTurn = 0;
    }

    public void SavePostion(string serverPosition)
    {
        // The position text is inserted raw, not quoted, so the caller must pass text that is
        // already valid JSON at that spot.
        string message = string.Format(@"{{""msgid"" : ""savepostion"",""position"" : {0} }}", serverPosition);

        SendToServer(message);
    }

    public void GetFriend(string[] uids)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        foreach (var id in uids)
        {
            // Each uid is wrapped in quotes but not escaped.
            builder.Append("\"" + id + "\"");
            builder.Append(',');
        }

        // An empty uid array leaves the builder empty, and the request is sent with "friends" :
        // [].
        if (builder.Length > 0)
            builder.Remove(builder.Length - 1, 1);

        string message = string.Format(@"{{""msgid"" : ""friendstats"", ""friends"" : [{0}] }}", builder.ToString());

        SendToServer(message);
    }

    public void GetRating(int type, int time, bool friends = false)
    {
        string message;

        if (friends)
        {
            // With friends set, the request carries the keys of PlayerStat.friends, each one
            // quoted, as "listfriends".
            var uids = Singleton<PlayerStat>.Instance.friends.Select(x => x.Key).ToArray();
            message = string.Format(@"{{""msgid"" : ""getrating"", ""type"" : {0}, ""time"" : {1}, ""friends"" : {2}, ""listfriends"" : [{3}] }}", type, time, friends, string.Join(",", uids.Select(x => "\"" + x + "\"").ToArray()));
        }
        else
            message = string.Format(@"{{""msgid"" : ""getrating"", ""type"" : {0}, ""time"" : {1}, ""friends"" : {2} }}", type, time, friends);

        SendToServer(message);
    }

    public void GetAchievements(string userId = null)
    {
        string message;

        // Null or empty userId asks for the current player's achievements. Otherwise the request
        // names a user, and GetRelics and GetArtifacts follow the same pattern.
        if (string.IsNullOrEmpty(userId))
            message = string.Format(@"{{""msgid"" : ""achievements"" }}");
        else
            message = string.Format(@"{{""msgid"" : ""achievements"", ""user"" : ""{0}""}}", userId);

        SendToServer(message);
    }

    public void SendChatMessage(string text)
    {
        // Json.Serialize produces a quoted and escaped JSON string, so quotes or backslashes in
        // the chat text cannot break the message.
        string message = string.Format(@"{{""msgid"" : ""chatmessage"", ""text"" : {0} }}", Json.Serialize(text));

        SendToServer(message);
    }

    public void SendGiftToFrindsMessage(params string[] friends)
    {
        // Builds a quoted, comma-separated uid list with string.Join. An empty params array yields
        // an empty JSON array.
        string message = string.Format(@"{{""msgid"" : ""sendgifts"", ""friends"" : [{0}]}}", string.Join(",", friends.Select(x => "\"" + x + "\"").ToArray()));

        SendToServer(message);

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Gifts").SetEventAction("gift send"));
    }

    public void GetGiftStatus()
    {
        string message = string.Format(@"{{""msgid"" : ""statusgifts"" }}");

        SendToServer(message);
    }

    public void GetRelics(string userId = null)
    {
        string message;

        if (string.IsNullOrEmpty(userId))
            message = string.Format(@"{{""msgid"" : ""relics"" }}");
        else
            message = string.Format(@"{{""msgid"" : ""relics"", ""user"" : ""{0}""}}", userId);

        SendToServer(message);
    }

    public void GetArtifacts(string userId = null)
    {
        string message;

        if (string.IsNullOrEmpty(userId))
            message = string.Format(@"{{""msgid"" : ""artifacts"" }}");
        else
            message = string.Format(@"{{""msgid"" : ""artifacts"", ""user"" : ""{0}""}}", userId);

        SendToServer(message);
    }


    public void GetGift(long giftId)
    {
        // giftid is written as a bare number. The matching ids come from the statusgifts reply,
        // where they are stored as strings.
        string message = string.Format(@"{{""msgid"" : ""getgift"", ""giftid"" : {0} }}", giftId);

        SendToServer(message);

        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Gifts").SetEventAction("gift get"));
    }

    public void GetGameState()
    {
        string message = string.Format(@"{{""msgid"" : ""gamestate""}}");
        SendToServer(message);
    }

    public void GetPlayerStats()
    {
        string message = string.Format(@"{{""msgid"" : ""playerstats"" }}");
        SendToServer(message);
    }

    public void SetChangePick()
    {
        // Sends whichever pick is currently selected in PlayerStat.
        string message = string.Format(@"{{""msgid"" : ""changepick"", ""pick"" : {0}}}", Singleton<PlayerStat>.Instance.SelectPick);
        SendToServer(message);
    }

    public delegate void ResponseRating(string type, long user, List<object> rating);
    public delegate void ResponseFriends(List<FriendData> friends);
    public delegate void ResponseArtifacts(string list);
    public delegate void ResponseRelics(List<string> list);
    /// <summary>
    /// Single delegate fields that listeners assign. SocketResponse invokes each one only when it
    /// is non-null, and always after the related local state has been updated.
    /// </summary>
    public ResponseRating OnResponseRating;
    public ResponseAchievements OnResponseAchievements;
    public ResponseArtifacts OnResponseArtifacts;
    public ResponseStatusGifts OnResponseStatusGifts;
    public ResponseRelics OnResponseRelics;
    public ResponseFriends OnResponseFriends;
    public ResponseItemBuy OnResponseItemBuy;
    public ChatMessage OnChatMessage;
    public NewAchivement OnNewAchivement;
    public ResponseCheckAndroidPurchase OnCheckAndroidPurchase;
    public ResponseBuyChatAccess OnBuyChatAccess;
    public delegate void ResponseAchievements(List<object> list);
    public delegate void ResponseItemBuy(int type, int id, int status);
    public delegate void ResponseBuyChatAccess(int type, int id, int status);
    public delegate void ResponseStatusGifts(long timeleftsend, List<object> gifts);
    public delegate void ChatMessage(string uid, string msg, string uname, string urlavatar);
    public delegate void NewAchivement(string id, string lvl);
    public delegate void ResponseCheckAndroidPurchase(int status);

    public void SocketResponse()
    {
        // Reads at most one message per frame. An empty string means nothing arrived, and the
        // whole dispatch is then skipped.
        serverMsg = myTCP.readSocket();

        if (serverMsg != string.Empty)
        {
            if (GUIManager.testVersion)
                Debug.Log("[SERVER]" + serverMsg);
            // Every handler below indexes keys directly. A reply that lacks an expected key
            // therefore throws KeyNotFoundException out of SocketResponse, and so out of Update,
            // for that frame.
            var jsonParse = (Dictionary<string, object>)Json.Deserialize(serverMsg);

            // PING
            if ((string)jsonParse["msgid"] == "ping")
            {
                // A server ping is answered with a ping. The return ends processing of this
                // message at once.
                string message = string.Format(@"{{""msgid"" : ""ping"" }}");
                SendToServer(message);
                return;
            }

            // LOGIN
            if ((string)jsonParse["msgid"] == "login")
            {
                // MiniJSON returns whole numbers boxed as long, which is why status is unboxed as
                // long before it is compared with the enum values.
                var status = (long)jsonParse["status"];
                if (status == (int)ResponseStatus.OK)
                {
                    // These sizes are set only by a successful login. The handlers that decode
                    // tile ids with StaticData.ColumnsInAMap and RowsInAMap rely on both being 10.
                    StaticData.ColumnsInAMap = 10;
                    StaticData.RowsInAMap = StaticData.ColumnsInAMap;
                    Singleton<PlayerStat>.Instance.DayBonus = (bool)jsonParse["dailybonus"];
                    Singleton<PlayerStat>.Instance.NewUserBonus = (bool)jsonParse["newbonus"];
                    // A false bonus flag hides the matching main-menu button. A true flag leaves
                    // the button as it is and does not re-enable it.
                    if (!(bool)jsonParse["specialbonus"])
                        Singleton<ShowHideiTweenMainMenu>.Instance.panelButtonJob.SetActive(false);
                    if (!(bool)jsonParse["newbonus"])
                        Singleton<ShowHideiTweenMainMenu>.Instance.panelButtonNewBonusUser.SetActive(false);
                }
                else if (status == (int)ResponseStatus.TRY_AGAIN)
                {
                    // TRY_AGAIN from login leads to the new-version screen and no field updates.
                    Singleton<GUIManager>.Instance.ShowScreenNewVersion();
                }
                else if (status == (int)ResponseStatus.DEVICE_CONNECTED)
                {
                    // Another device holds the session. The method returns here, so no later
                    // handler runs for this message.
                    Singleton<GUIManager>.Instance.ShowScreenOtherDeviceConnected();
                    return;
                }
            }

            // GAMEBALANCE
            if ((string)jsonParse["msgid"] == "gamebalance")
            {
                // A fresh GameBalance replaces the previous one. Only keys present in the message
                // are set, so omitted values keep whatever defaults GameBalance has.
                Singleton<GUIManager>.Instance.gameBalance = new GameBalance();

                if (jsonParse.ContainsKey("bufexp"))
                    Singleton<GUIManager>.Instance.gameBalance.SetBufExp((int)(long)jsonParse["bufexp"]);

                if (jsonParse.ContainsKey("bufturns"))
                    Singleton<GUIManager>.Instance.gameBalance.SetBufTurns((int)(long)jsonParse["bufturns"]);

                if (jsonParse.ContainsKey("bufforce"))
                    Singleton<GUIManager>.Instance.gameBalance.SetBufForce((int)(long)jsonParse["bufforce"]);

                if (jsonParse.ContainsKey("bufdiamonds"))
                    Singleton<GUIManager>.Instance.gameBalance.SetBufDiamonds((int)(long)jsonParse["bufdiamonds"]);

                if (jsonParse.ContainsKey("ironpick"))
                    Singleton<GUIManager>.Instance.gameBalance.SetPickIron((int)(long)jsonParse["ironpick"]);

                if (jsonParse.ContainsKey("diamondpick"))
                    Singleton<GUIManager>.Instance.gameBalance.SetPickDiamond((int)(long)jsonParse["diamondpick"]);

                if (jsonParse.ContainsKey("equipmentbomb"))
                    Singleton<GUIManager>.Instance.gameBalance.SetEquipmentBomb((int)(long)jsonParse["equipmentbomb"]);

                if (jsonParse.ContainsKey("equipmentairdrop"))
                    Singleton<GUIManager>.Instance.gameBalance.SetEquipmentAirDrop((int)(long)jsonParse["equipmentairdrop"]);

                if (jsonParse.ContainsKey("equipmentdrill"))
                    Singleton<GUIManager>.Instance.gameBalance.SetEquipmentDrill((int)(long)jsonParse["equipmentdrill"]);

                if (jsonParse.ContainsKey("limitgiftsupgrade"))
                    Singleton<GUIManager>.Instance.balanceParamLimitGifts = ((int)(long)jsonParse["limitgiftsupgrade"]).ToString();
            }

            // BINDSOCIAL
            if ((string)jsonParse["msgid"] == "bindsocial")
            {
                var status = (long)jsonParse["status"];
                // Only two bind outcomes get a screen: the account is active on another device, or
                // it already has a social binding to choose progress for. Other statuses are
                // ignored here.
                if (status == (int)ResponseStatus.ACTIVE_OTHER_DEVICE)
                {
                    Singleton<GUIManager>.Instance.ShowScreenOtherDeviceConnected();
                }
                else if (status == (int)ResponseStatus.HAS_SOCIAL)
                {
                    Singleton<GUIManager>.Instance.ShowScreenChoiceProgress();
                }
            }

            // SYSTEMMESSAGE
            if ((string)jsonParse["msgid"] == "systemmessage")
            {
                // Status 503 sends the player back to level selection and shows the
                // technical-works screen.
                if ((long)jsonParse["status"] == 503)
                {
                    Singleton<GUIManager>.Instance.ReturnScreenSelectLevel();
                    Singleton<GUIManager>.Instance.ShowScreenTechWorks();
                }
            }

            // WHEREDIAMONDS
            if ((string)jsonParse["msgid"] == "wherediamonds" || (string)jsonParse["msgid"] == "whereartifact")
            {
                // The temporary map is cleared before the camera jumps, so chunks are reloaded
                // around the new position.
                Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.ClearMap();

                var position = (List<object>)jsonParse["position"];
                int tileId = (int)(long)position[1];
                Point point = Utils.ConvertServerChankToLocal((int)(long)position[0]);
                // With 10 columns and 10 rows, tileId 73 decodes to y = 7 and x = 73 - 70 = 3,
                // which reverses the packing in DestroyTile.
                int y = tileId / StaticData.ColumnsInAMap;
                int x = tileId - (y * StaticData.RowsInAMap);
                // The chunk origin in pixels is the chunk index times the chunk's pixel size. The
                // tile's own offset is added, and the sum is divided by PixelsPreMeter to get
                // world units.
                Vector2 chunkOrigin = new Vector2(StaticData.TileSize * StaticData.ColumnsInAMap * point.X, StaticData.TileSize * StaticData.RowsInAMap * point.Y);
                Vector2 newPosition = new Vector2(chunkOrigin.x + x * StaticData.TileSize, chunkOrigin.y + y * StaticData.TileSize);
                newPosition.x /= StaticData.PixelsPreMeter;
                newPosition.y /= StaticData.PixelsPreMeter;
                Singleton<CameraController>.Instance.StartPosition(newPosition);

                Singleton<ManagerObjectInMap>.Instance.AddArt(newPosition);
            }

            // ADD DIAMONDS
            if ((string)jsonParse["msgid"] == "adddiamonds")
            {
                // The message carries no amount. Fresh stats are requested instead, and the
                // playerstats reply updates Diamonds.
                GetPlayerStats();
            }

            // DAILYBONUS
            if ((string)jsonParse["msgid"] == "dailybonus")
            {
                Singleton<PlayerStat>.Instance.DayWinDiamond = (int)(long)jsonParse["count"];
            }

            // NEWBONUS
            if ((string)jsonParse["msgid"] == "newbonus")
            {
                // timeleft is stored before the screen opens, so the bonus screen can show it.
                Singleton<PlayerStat>.Instance.TimeNewUserBonus = (int)(long)jsonParse["timeleft"];
                Singleton<GUIManager>.Instance.ShowScreenBonusNewUser();
            }

            // DESTROY TILE MINE
            if ((string)jsonParse["msgid"] == "destroytilemine")
            {
                // Uses the same [mineId, tileId, depth] order that DestroyTileMine sends.
                var position = (List<object>)jsonParse["position"];

                int mineId = (int)(long)position[0];
                int tileId = (int)(long)position[1];
                int depth = (int)(long)position[2];

                Singleton<MinesController>.Instance.DestroyTile(mineId, tileId, depth);
            }

            // TILE STATE MINE
            if ((string)jsonParse["msgid"] == "tilestatemine")
            {
                Singleton<MinesController>.Instance.SetDataMine((List<object>)jsonParse["tiles"], (int)(long)jsonParse["mine"], (int)(long)jsonParse["depth"]);
            }

            // TILE IN MINE STATE
            if ((string)jsonParse["msgid"] == "tilesinmine")
            {
                Singleton<MinesController>.Instance.SetMoveMine((int)(long)jsonParse["id"], (int)(long)jsonParse["count"]);
            }

            // FIND DIAMOND MINE
            if ((string)jsonParse["msgid"] == "finddiamondmine")
            {
                Singleton<MinesController>.Instance.AddDiamonOnTIle((int)(long)jsonParse["tile"], (int)(long)jsonParse["count"]);
            }

            // FIND MINE
            if ((string)jsonParse["msgid"] == "findmine")
            {
                Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage.ClearMap();
                // position arrives as a "chunk-tile" string here, unlike the numeric arrays used
                // by other messages.
                idChank = ((string)jsonParse["position"]).Split(new char[] { '-' })[0];
                int tileId = int.Parse(((string)jsonParse["position"]).Split(new char[] { '-' })[1]);
                // The camera moves and the player position is set only while a game is running.
                // Otherwise just idChank is updated.
                if (Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
                {
                    Point point = Utils.ConvertServerChankToLocal(int.Parse(idChank));
                    // Decodes with a literal 10 instead of StaticData.ColumnsInAMap.
                    int y = tileId / 10;
                    int x = tileId - (y * 10);
                    Vector2 chunkOrigin = new Vector2(StaticData.TileSize * StaticData.ColumnsInAMap * point.X, StaticData.TileSize * StaticData.RowsInAMap * point.Y);
                    Vector2 newPosition = new Vector2(chunkOrigin.x + x * StaticData.TileSize, chunkOrigin.y + y * StaticData.TileSize);
                    newPosition.x /= StaticData.PixelsPreMeter;
                    newPosition.y /= StaticData.PixelsPreMeter;
                    Singleton<PlayerStat>.Instance.PlayerPosition = newPosition;
                    Singleton<CameraController>.Instance.StartPosition(newPosition);
                }
            }

            // BUY
            if ((string)jsonParse["msgid"] == "buyitem")
            {
                var typeItem = (int)(long)jsonParse["type"];
                var status = (int)(long)jsonParse["status"];
                var receiveIdItem = (int)(long)jsonParse["id"];
                // Each item effect applies only when the status is OK or FORREPEATEDPURCHASE.
                // Other statuses still reach the callbacks and the stats refresh below.
                if (typeItem == (int)ItemsType.PICK && (status == (int)ResponseStatusBuy.OK || status == (int)ResponseStatusBuy.FORREPEATEDPURCHASE))
                {
                    Singleton<PlayerStat>.Instance.SetSelectPick(receiveIdItem, true);
                    // time is parsed from its text form, so the conversion works whatever numeric
                    // type the parser boxed it as.
                    int time = int.Parse(jsonParse["time"].ToString());
                    Singleton<GUIManager>.Instance.SelectPick(Singleton<PlayerStat>.Instance.SelectPick, time, true);
                }
                if (typeItem == (int)ItemsType.MOVE && (status == (int)ResponseStatusBuy.OK || status == (int)ResponseStatusBuy.FORREPEATEDPURCHASE))
                {
                    // For moves, the purchase result itself updates nothing. The follow-up
                    // movesstate reply refreshes the turn counts.
                    GetMovesState();
                }
                if (typeItem == (int)ItemsType.BUFF && (status == (int)ResponseStatusBuy.OK || status == (int)ResponseStatusBuy.FORREPEATEDPURCHASE))
                {
                    int time = int.Parse(jsonParse["time"].ToString());
                    Singleton<GUIManager>.Instance.BuyBuff(receiveIdItem, time);
                    Singleton<BuffManager>.Instance.SelectBuff(receiveIdItem, true);
                }
                // The PURCHASED id decides the effect: id 2 lifts the gift limit and id 1 enables
                // chat, mirroring BuyGiftLimits and BuyChatAccess.
                if ((typeItem == (int)ItemsType.PURCHASED && receiveIdItem == 2) && (status == (int)ResponseStatusBuy.OK || status == (int)ResponseStatusBuy.FORREPEATEDPURCHASE))
                {
                    Singleton<PlayerStat>.Instance.LimitOfGiftNotExtended = false;
                }
                if ((typeItem == (int)ItemsType.PURCHASED && receiveIdItem == 1) && (status == (int)ResponseStatusBuy.OK || status == (int)ResponseStatusBuy.FORREPEATEDPURCHASE))
                {
                    Singleton<PlayerStat>.Instance.IsChatEnabled = true;
                }
                if (typeItem == (int)ItemsType.CONSUMABLE && (status == (int)ResponseStatusBuy.OK || status == (int)ResponseStatusBuy.FORREPEATEDPURCHASE))
                {
                    int time = int.Parse(jsonParse["time"].ToString());
                    Singleton<GUIManager>.Instance.BuyConsumable(receiveIdItem, time);
                }

                // Both callbacks receive every buyitem reply, whatever its type or status.
                // Listeners must filter for the items they care about.
                if (OnResponseItemBuy != null)
                    OnResponseItemBuy(typeItem, receiveIdItem, status);

                if (OnBuyChatAccess != null)
                    OnBuyChatAccess(typeItem, receiveIdItem, status);

                // Every buyitem reply ends with a fresh playerstats request, so diamonds and
                // inventory are reloaded from the server.
                GetPlayerStats();
            }

            // EXPLODE
            if ((string)jsonParse["msgid"] == "tileexplosion")
            { 
                int id = (int)(long)jsonParse["id"];
                List<object> pos = (List<object>)jsonParse["pos"];

                // When a consumable manager is active, it takes the explosion data. Otherwise the
                // explosion is only shown as an effect through the cache manager, if one exists.
                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                //bomb set data
                if (bomb)
                    bomb.SetServerResponce(id, pos);
                else
                {
                    var cache = Singleton<GUIManager>.Instance.GetCacheGOManager();
                    if (cache)
                        cache.ExplosionEffect(pos, id);
                }
                   
            }

            // DESTROY TITLE
            if ((string)jsonParse["msgid"] == "destroytile")
            {
                var position = (List<object>)jsonParse["position"];

                // The local chunk point is computed up front but is used only in the else branch.
                Point chunk = Utils.ConvertServerChankToLocal((int)(long)position[0]);

                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                if (bomb)
                {
                    // The consumable manager gets the raw server chunk id, while the map storage
                    // below gets the converted local point.
                    bomb.SetDestroyTile((int)(long)position[0], (int)(long)position[1], (int)(long)position[2]);
                }
                else
                {
                    sampleInfiniteWorldGame.TempMapStorage.DestroyTileOnMap(chunk, (int)(long)position[1], (int)(long)position[2]);
                }
            }

            // PLAYERSTATS
            if ((string)jsonParse["msgid"] == "playerstats")
            {
                if (jsonParse.ContainsKey("playerdungeonparam"))
                {
                    // The dungeon hit points default to 0 when "hitpoints" is absent. A new
                    // PlayerCliker replaces any previous one on every playerstats reply that
                    // includes this block.
                    var playerDungeonJson = (Dictionary<string, object>) jsonParse["playerdungeonparam"];
                    var hp = 0;
                    if (playerDungeonJson.ContainsKey("hitpoints"))
                    {
                        hp = (int) (long) playerDungeonJson["hitpoints"];
                    }
                    Singleton<PlayerStat>.Instance.dungeonPlayerParam = new PlayerCliker();
                    Singleton<PlayerStat>.Instance.dungeonPlayerParam.ChangeParam(PersonParamType.HIT_POINT, hp);
                }

                // The bonus flags are applied only when "dailybonus" is present, and then
                // "newbonus" and "specialbonus" are expected as well.
                if (jsonParse.ContainsKey("dailybonus"))
                {
                    Singleton<PlayerStat>.Instance.DayBonus = (bool)jsonParse["dailybonus"];
                    Singleton<PlayerStat>.Instance.NewUserBonus = (bool)jsonParse["newbonus"];
                    if (!(bool)jsonParse["specialbonus"])
                        Singleton<ShowHideiTweenMainMenu>.Instance.panelButtonJob.SetActive(false);
                    if (!(bool)jsonParse["newbonus"])
                        Singleton<ShowHideiTweenMainMenu>.Instance.panelButtonNewBonusUser.SetActive(false);
                }
                Singleton<PlayerStat>.Instance.Diamonds = (int)(long)jsonParse["diamonds"];
                Singleton<PlayerStat>.Instance.Level = (int)(long)jsonParse["level"];
                Singleton<PlayerStat>.Instance.Exp = (int)(long)jsonParse["exp"];
                var artifactlevel = (string)jsonParse["artifactcat"];
                // The raw list of "type-id-seconds" strings becomes PlayerStat.Items, which the
                // Buy* methods scan before sending.
                var Items = (List<object>)jsonParse["items"];
                Singleton<PlayerStat>.Instance.Items = Items;
                // The selected pick is set without the flag that the buyitem handler passes as
                // true.
                Singleton<PlayerStat>.Instance.SetSelectPick((int)(long)jsonParse["pick"], false);

                // Relics arrive as a '-'-separated list of integers, and empty entries are
                // dropped. For example, "0-2-0" becomes [0,2,0], whose maximum of 2 adds the
                // AddRelict event.
                Singleton<PlayerStat>.Instance.Relics = ((string)jsonParse["relics"]).Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                if (Singleton<PlayerStat>.Instance.Relics.Max(x => x) > 0)
                    Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.AddRelict);

                // Pick 1 is refreshed with a time of 0 here, because owned picks listed in Items
                // are refreshed in the loop below with their remaining seconds.
                if (Singleton<PlayerStat>.Instance.SelectPick == 1)
                    Singleton<GUIManager>.Instance.SelectPick(Singleton<PlayerStat>.Instance.SelectPick, 0, true);
                // Consumable counts are zeroed before the Items loop, so the BuyConsumable calls
                // rebuild them from the server list alone.
                foreach (var item in Singleton<GUIManager>.Instance.itemsConsumable)
                {
                    item.GetComponent<UIItemConsumableStore>().countConsumable = 0;
                }
                foreach (var item in Items)
                {
                    string itemString = (string)item;
                    int typeItem = int.Parse(itemString.Split(new char[] { '-' })[0]);
                    int idItem = int.Parse(itemString.Split(new char[] { '-' })[1]);
                    int estimatedTimeSeconds = int.Parse(itemString.Split(new char[] { '-' })[2]);
                    if (typeItem == (int)ItemsType.PICK)
                    {
                        Singleton<GUIManager>.Instance.SelectPick(idItem, estimatedTimeSeconds, Singleton<PlayerStat>.Instance.SelectPick == idItem);
                    }
                    if (typeItem == (int)ItemsType.BUFF)
                    {
                        Singleton<GUIManager>.Instance.BuyBuff(idItem, estimatedTimeSeconds);
                        Singleton<BuffManager>.Instance.SelectBuff(idItem, true);
                    }
                    if (typeItem == (int)ItemsType.PURCHASED && idItem == 1)
                    {
                        Singleton<PlayerStat>.Instance.IsChatEnabled = true;
                    }
                    if (typeItem == (int)ItemsType.PURCHASED && idItem == 2)
                    {
                        Singleton<PlayerStat>.Instance.LimitOfGiftNotExtended = false;
                    }
                    if (typeItem == (int)ItemsType.CONSUMABLE)
                    {
                        Singleton<GUIManager>.Instance.BuyConsumable(idItem, estimatedTimeSeconds);
                    }
                }
                // Runs once, after every inventory entry has been applied.
                Singleton<UIConsumableManager>.Instance.UpdateState();
                
                // artifactcat is '-'-separated, and CountArtifact becomes its smallest value. For
                // example, "3-1-4" yields 1. The first value seeds the minimum, and the loop
                // compares all values, the first one included.
                int amountLevelArtifact = int.Parse(artifactlevel.Split(new char[] { '-' })[0]);
                for (int i = 0; i < artifactlevel.Split(new char[] { '-' }).Length; i++)
                {
                    int countLevelArtifact = int.Parse(artifactlevel.Split(new char[] { '-' })[i]);

                    if (countLevelArtifact < amountLevelArtifact)
                    {
                        amountLevelArtifact = countLevelArtifact;
                    }
                }

                Singleton<PlayerStat>.Instance.CountArtifact = amountLevelArtifact;
                // The artefact hall receives the unparsed string.
                Singleton<GUIManager>.Instance.uiItemArtefactHall.UpdateData(artifactlevel);
                if (iapManager == null)
                {
                    // The store is initialised once, on the first playerstats reply, so in-app
                    // purchases depend on stats having been loaded.
                    iapManager = new UnityIAP.IAP();
                    iapManager.StoreInitializing();
                }
            }

            // DUNGEON
            if ((string)jsonParse["msgid"] == "dungeon")
            {
                int level = (int)(long)jsonParse["level"];
                // The duration arrives as a whole number and is widened to float, while deltatime
                // arrives as text.
                float duration = (long)jsonParse["duration"];
                // Parsed with the invariant culture so that a '.' decimal separator works whatever
                // the device locale is.
                float deltatime = System.Convert.ToSingle((string)jsonParse["deltatime"], System.Globalization.CultureInfo.InvariantCulture);
                int payment = (int)(long)jsonParse["payment"];
                // Reward defaults are 10 diamonds and one consumable with id 1. Each key present
                // in "reward" overrides one default, and unknown keys are ignored.
                int winDiamond = 10;
                int winItemType = (int)ItemsType.CONSUMABLE;
                int winItemId = 1;
                int winItemCount = 1;
                Dictionary<string, object> reward = (Dictionary<string, object>)jsonParse["reward"];
                foreach (KeyValuePair<string, object> kvpReward in reward)
                {
                    if (kvpReward.Key == "crystals")
                    {
                        winDiamond = (int)(long)kvpReward.Value;
                    }
                    else if (kvpReward.Key == "itemtype")
                    {
                        winItemType = (int)(long)kvpReward.Value;
                    }
                    else if (kvpReward.Key == "itemid")
                    {
                        winItemId = (int)(long)kvpReward.Value;
                    }
                    else if (kvpReward.Key == "itemcount")
                    {
                        winItemCount = (int)(long)kvpReward.Value;
                    }
                }

                // Monster ids are collected in message order.
                List<object> monsters = (List<object>)jsonParse["monsters"];
                List<int> enemyList = new List<int>();
                foreach (object monster in monsters)
                {
                    enemyList.Add((int)(long)monster);
                }
                
                List<object> waves = (List<object>)jsonParse["waves"];
                List<IWave> waveList = new List<IWave>();
                foreach (object wave in waves)
                {
                    // Each wave starts from the defaults 15 s start, 5 s duration and 0.5 s delta.
                    // Keys present as invariant-culture strings override them.
                    float waveStart = 15f;
                    float waveDuration = 5f;
                    float waveDeltaTime = 0.5f;
                    Dictionary<string, object> waveDetails = (Dictionary<string, object>)wave;
                    foreach (KeyValuePair<string, object> kvpWave in waveDetails)
                    {
                        if (kvpWave.Key == "wavestart")
                        {
                            waveStart = System.Convert.ToSingle((string)kvpWave.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else if (kvpWave.Key == "waveduration")
                        {
                            waveDuration = System.Convert.ToSingle((string)kvpWave.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else if (kvpWave.Key == "wavedeltatime")
                        {
                            waveDeltaTime = System.Convert.ToSingle((string)kvpWave.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    waveList.Add(new WaveImpl(waveStart, waveDuration, waveDeltaTime));
                }    
                
                // Every parsed value, defaults included, goes to GUIManager, which starts the
                // dungeon.
                Singleton<GUIManager>.Instance.StartDungeon(level, duration, deltatime, winDiamond, winItemType, winItemId, winItemCount, payment, enemyList, waveList);
            }

            // GAMESTATE
            if ((string)jsonParse["msgid"] == "gamestate")
            {
                Singleton<GameState>.Instance.Players = (int)(long)jsonParse["players"];
                Singleton<GameState>.Instance.Blocks = (int)(long)jsonParse["blocks"];
                Singleton<GameState>.Instance.Timeleft = (int)(long)jsonParse["timeleft"];
                // The same remaining time drives both level countdown timers.
                Singleton<GUIManager>.Instance.countDownTimerLeftLevel.MyTimer = Singleton<GameState>.Instance.Timeleft;
                Singleton<GUIManager>.Instance.countDownTimerLeftLevelGame.MyTimer = Singleton<GameState>.Instance.Timeleft;
                int resIdMap = (int)(long)jsonParse["mapid"];
                // The minimap texture and detail config reload only when the map id is positive
                // and differs from the current one. A repeat or a zero id changes nothing.
                if (Singleton<GUIManager>.Instance.mapId != resIdMap && resIdMap > 0)
                {
                    Singleton<GUIManager>.Instance.mapId = resIdMap;
                    // The texture is looked up in Resources under "map_" plus the id. For example,
                    // id 3 loads "map_3".
                    Singleton<GUIManager>.Instance.minimapTexture.mainTexture = (Texture)Resources.Load("map_" + resIdMap);
                    Singleton<ConfigObject>.Instance.LoadDetailConfig();
                }
            }

            // MOVESSTATE
            if ((string)jsonParse["msgid"] == "movesstate")
            {
                Singleton<PlayerStat>.Instance.CountTurn = (int)(long)jsonParse["count"];
                Singleton<PlayerStat>.Instance.CountTurnExtra = (int)(long)jsonParse["countextra"];

                Singleton<GUIManager>.Instance.countDownTimerLeftAddTurn.MyTimer = (int)(long)jsonParse["timeleft"];

                // A timer at or below 0.1 seconds counts as finished, so the moves-add panel is
                // hidden. Otherwise it is shown.
                if (Singleton<GUIManager>.Instance.countDownTimerLeftAddTurn.MyTimer <= 0.1f)
                    Singleton<GUIManager>.Instance.HidePanelMovesAdd();
                else
                    Singleton<GUIManager>.Instance.ShowPanelMovesAdd();

                // EndTimerAddTurn is subscribed only while onFinished is empty, so repeated
                // movesstate replies do not stack handlers.
                if (Singleton<GUIManager>.Instance.countDownTimerLeftAddTurn.onFinished == null)
                    Singleton<GUIManager>.Instance.countDownTimerLeftAddTurn.onFinished += EndTimerAddTurn;
            }

            // TREASURE
            if ((string)jsonParse["msgid"] == "treasure")
            {
                var position = (List<object>)jsonParse["position"];
                int chunkId = (int)(long)position[0];
                int tileId = (int)(long)position[1];
                int depth = 0;
                // Depth is optional here. Two-element positions use depth 0.
                if (position.Count > 2)
                    depth = (int)(long)position[2];
                Point point = Utils.ConvertServerChankToLocal((int)(long)position[0]);
                // The tileId is decoded as in wherediamonds but with a literal 10. For example,
                // tileId 58 gives y = 5 and x = 8.
                int y = tileId / 10;
                int x = tileId - (y * 10);
                Vector2 chunkOrigin = new Vector2(StaticData.TileSize * StaticData.ColumnsInAMap * point.X, StaticData.TileSize * StaticData.RowsInAMap * point.Y);
                Vector2 newPosition = new Vector2(chunkOrigin.x + x * StaticData.TileSize, chunkOrigin.y + y * StaticData.TileSize);
                newPosition.x /= StaticData.PixelsPreMeter;
                newPosition.y /= StaticData.PixelsPreMeter;

                //get offset position
                newPosition.x += 0.75f;
                newPosition.y += 0.75f;

                int id = (int)(long)jsonParse["info"];
                int treasureType = (int)(long)jsonParse["type"];

                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                // An active consumable manager receives every treasure. Without one, type 1 adds a
                // diamond box, type 2 adds an artefact, type 3 is only logged in test builds, and
                // other types are ignored.
                if (bomb)
                {
                    bomb.SetTreasure(newPosition, id, treasureType, chunkId, tileId, depth);
                }
                else
                {
                    if (treasureType == 1)
                    {
                        Singleton<ManagerObjectInMap>.Instance.AddDiamondBox(newPosition, id, chunkId, tileId, depth);
                    }
                    else if (treasureType == 2)
                    {
                        Singleton<ManagerObjectInMap>.Instance.AddArtefactGame(newPosition, id);
                    }
                    else if (treasureType == 3)
                    {
                        if (GUIManager.testVersion)
                            Debug.Log("Relics responce: " + id);
                    }
                }
            }

            // TREASUREDISAPPEARED
            if ((string)jsonParse["msgid"] == "treasuredisappeared")
            {
                var position = (List<object>)jsonParse["position"];
                bool collected = (bool)jsonParse["collected"];
                bool found = (bool)jsonParse["found"];

                int chunkId = (int)(long)position[0];
                int tileId = (int)(long)position[1];
                int depth = (int)(long)position[2];

                // Searches only objects tagged "Items" for a DiamondBoxItem at the same chunk,
                // tile and depth.
                var taggedItems = GameObject.FindGameObjectsWithTag("Items");
                bool isExist = false;
                DiamondBoxItem diamondBox = null;
                foreach (var item in taggedItems)
                {
                    diamondBox = item.GetComponent<DiamondBoxItem>();
                    if (diamondBox != null)
                    {
                        if (diamondBox.EqualPosition(chunkId, tileId, depth))
                        {
                            isExist = true;
                            break;
                        }
                    }
                }
                // No matching box means nothing to update. The return also ends SocketResponse for
                // this frame.
                if (!isExist)
                    return;
                // A box found but not collected is removed with a steal sound and a chat notice.
                // Every other combination only ends the box's hit tween.
                if (!collected && found)
                {
                    Destroy(diamondBox.gameObject);

                    FindObjectOfType<SoundManager>().OnStealTreasure();

                    var panelMessage = Singleton<ShowHideiTweenPanelChat>.Instance.panelStat;

                    if (panelMessage != null)
                    {
                        string name;
                        if (jsonParse.ContainsKey("name"))
                            name = (string)jsonParse["name"];
                        else
                            name = Localization.Get("diamonds_steal_someone");

                        // Falls back to the localized "someone" text whether the name key is
                        // missing or empty.
                        if (string.IsNullOrEmpty(name))
                            name = Localization.Get("diamonds_steal_someone");

                        name += Localization.Get("diamonds_steal");
                        
                        // The notice enters the chat history as a system entry with UId "0" and an
                        // empty user name.
                        Singleton<PlayerStat>.Instance.ChatMessages.Add(new PlayerStat.ChatMessage { UId = "0", Message = name, imageUrl = "http://avatars.example/unknown_avatar.gif", uname = string.Empty });
                        Singleton<ShowHideiTweenPanelZoom>.Instance.StealDiamondsMessage(name);
                        // The chat panel blinks only when it is hidden, chat is enabled, and the
                        // controller and its blink panel both exist.
                        bool isBlink = !panelMessage.activeSelf;
                        if (GUIManager.testVersion)
                            Debug.Log("chatmessage: find chat panel");
                        var chatController = panelMessage.GetComponent<UIChatController>();

                        if (Singleton<PlayerStat>.Instance.IsChatEnabled && chatController != null && isBlink && chatController.ChatBlinkPanel != null)
                        {
                            var anim = chatController.ChatBlinkPanel.GetComponent<Animator>();
                            if (anim != null)
                            {
                                anim.SetBool("BlinkBool", true);
                            }
                        }
                    }
                }
                else
                {
                    diamondBox.EndHitTween();
                }
            }

            // FIND DIAMOND
            if ((string)jsonParse["msgid"] == "finddiamond")
            {
                var position = (List<object>)jsonParse["position"];
                int tileId = (int)(long)position[1];
                Point point = Utils.ConvertServerChankToLocal((int)(long)position[0]);
                int y = tileId / 10;
                int x = tileId - (y * 10);
                // count is the number of diamonds found, and it travels with the position to
                // whichever manager shows them.
                int countTile = (int)(long)jsonParse["count"];

                Vector2 chunkOrigin = new Vector2(StaticData.TileSize * StaticData.ColumnsInAMap * point.X, StaticData.TileSize * StaticData.RowsInAMap * point.Y);
                Vector2 newPosition = new Vector2(chunkOrigin.x + x * StaticData.TileSize, chunkOrigin.y + y * StaticData.TileSize);
                newPosition.x /= StaticData.PixelsPreMeter;
                newPosition.y /= StaticData.PixelsPreMeter;

                //get offset position
                newPosition.x += 0.75f;
                // Uses the same 0.75-unit offset as the treasure handler, so diamonds and boxes
                // line up on a tile.
                newPosition.y += 0.75f;

                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                if (bomb)
                {
                    bomb.SetFindDiamonds(newPosition, countTile);
                }
                else
                {
                    Singleton<ManagerObjectInMap>.Instance.AddDiamond(newPosition, countTile);
                }
            }

            // JOINGAME
            if ((string)jsonParse["msgid"] == "joingame")
            {
                // Splits "chunk-tile" like findmine, and stores the chunk part in idChank.
                idChank = ((string)jsonParse["position"]).Split(new char[] { '-' })[0];
                int tileId = int.Parse(((string)jsonParse["position"]).Split(new char[] { '-' })[1]);
                // mapid is optional here, unlike in gamestate. When it is present, it follows the
                // same positive-and-changed rule.
                if (jsonParse.ContainsKey("mapid"))
                {
                    int resIdMap = (int)(long)jsonParse["mapid"];
                    if (Singleton<GUIManager>.Instance.mapId != resIdMap && resIdMap > 0)
                    {
                        Singleton<GUIManager>.Instance.mapId = resIdMap;
                        Singleton<GUIManager>.Instance.minimapTexture.mainTexture = (Texture)Resources.Load("map_" + resIdMap);
                        Singleton<ConfigObject>.Instance.LoadDetailConfig();
                    }
                }
                if (GUIManager.testVersion)
                    Debug.Log("GameWork: " + Singleton<SampleInfiniteWorldGame>.Instance.GameWork);
                // A joingame reply that arrives while a game is already running updates idChank
                // and the map but does not restart or move the camera.
                if (!Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
                {
                    Singleton<SampleInfiniteWorldGame>.Instance.StartGame();
                    // The game starts and level selection closes before the camera is placed at
                    // the decoded spawn tile.
                    Singleton<GUIManager>.Instance.HideScreenSelectLevel();
                    Point point = Utils.ConvertServerChankToLocal(int.Parse(idChank));
                    int y = tileId / 10;
                    int x = tileId - (y * 10);
                    Vector2 chunkOrigin = new Vector2(StaticData.TileSize * StaticData.ColumnsInAMap * point.X, StaticData.TileSize * StaticData.RowsInAMap * point.Y);
                    Vector2 newPosition = new Vector2(chunkOrigin.x + x * StaticData.TileSize, chunkOrigin.y + y * StaticData.TileSize);
                    newPosition.x /= StaticData.PixelsPreMeter;
                    newPosition.y /= StaticData.PixelsPreMeter;
                    Singleton<PlayerStat>.Instance.PlayerPosition = newPosition;
                    Singleton<CameraController>.Instance.StartPosition(newPosition);
                    Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.OpenMap);
                }
            }

            // TILE STATE
            if ((string)jsonParse["msgid"] == "tilestate")
            {
                Point chunk = Utils.ConvertServerChankToLocal((int)(long)jsonParse["chunk"]);

                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                if (bomb)
                {
                    bomb.SetTiles((int)(long)jsonParse["chunk"], (List<object>)jsonParse["tiles"]);
                }
                else
                {
                    sampleInfiniteWorldGame.TempMapStorage.UpdateMapAt(chunk, (List<object>)jsonParse["tiles"]);
                }
            }

            // MAP CHANGE
            if ((string)jsonParse["msgid"] == "mapchange")
            {
                Singleton<GUIManager>.Instance.ReturnScreenSelectLevel();
            }

            // FRIENDS DATA
            if ((string)jsonParse["msgid"] == "friendstats")
            {
                if (GUIManager.testVersion)
                    Debug.Log("FriendStats " + ((List<object>)jsonParse["friends"]).Count);
                // Friend data is built only when a listener is assigned.
                if (OnResponseFriends != null)
                {
                    var friendsResponse = new List<FriendData>();

                    foreach (IDictionary item in (List<object>)jsonParse["friends"])
                    {
                        // Only level, current pick and uid come from the server. The name and
                        // avatar fields stay empty.
                        friendsResponse.Add(new FriendData(string.Empty, (int)(long)item["level"], string.Empty, (int)(long)item["currentpick"], (string)item["uid"]));
                    }

                    OnResponseFriends(friendsResponse);
                }
            }

            // GETRATING
            if ((string)jsonParse["msgid"] == "getrating")
            {
                if (GUIManager.testVersion)
                    Debug.Log("(string)jsonParse[msgid] == \"getrating\" ");
                if (OnResponseRating != null)
                {
                    // The rating rows are passed through unparsed as MiniJSON objects.
                    OnResponseRating((string)jsonParse["type"], (long)jsonParse["user"], (List<object>)jsonParse["rating"]);
                }
            }

            // ACHIEVEMENT
            if ((string)jsonParse["msgid"] == "achievements")
            {
                if (OnResponseAchievements != null)
                    OnResponseAchievements((List<object>)jsonParse["achievements"]);
            }

            // RELICS
            if ((string)jsonParse["msgid"] == "relics")
            {
                if (OnResponseRelics != null)
                {
                    // Unlike playerstats, relics stay strings for the listener and are not
                    // converted to integers.
                    var response = ((string)jsonParse["relics"]).Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                    OnResponseRelics(response);
                }
            }

            // ARTIFACTS
            if ((string)jsonParse["msgid"] == "artifacts")
            {
                if (OnResponseArtifacts != null)
                    OnResponseArtifacts((string)jsonParse["artifactcat"]);
            }

            // GIFTS
            if ((string)jsonParse["msgid"] == "statusgifts")
            {
                // The gift list is rebuilt from scratch on each reply, so gifts the server no
                // longer lists disappear.
                Singleton<PlayerStat>.Instance.gifts.Clear();
                Singleton<PlayerStat>.Instance.SendGiftTimeLeft = (long)jsonParse["timeleftsend"];
                foreach (var item in (List<object>)jsonParse["gifts"])
                {
                    Dictionary<string, object> itemGift = (Dictionary<string, object>)item;
                    // isget arrives as a number, and any nonzero value sets CanGet.
                    PlayerStat.Gift gift = new PlayerStat.Gift
                    {
                        UId = (string)itemGift["fromuid"],
                        Type = ((long)itemGift["type"]).ToString(),
                        Count = System.Convert.ToInt32((long)itemGift["count"]),
                        CanGet = System.Convert.ToBoolean((long)itemGift["isget"]),
                        giftId = ((long)itemGift["giftid"]).ToString(),
                        socialType = System.Convert.ToInt32((long)itemGift["socialtype"])
                    };
                    Singleton<PlayerStat>.Instance.gifts.Add(gift);
                }
                // Each gift status reply also triggers a moves refresh.
                GetMovesState();
                if (OnResponseStatusGifts != null)
                    OnResponseStatusGifts((long)jsonParse["timeleftsend"], (List<object>)jsonParse["gifts"]);
            }

            // CHAT MESSAGE
            if ((string)jsonParse["msgid"] == "chatmessage")
            {
                // Trims the oldest entry once more than 24 are stored, so the history holds at
                // most 25 after the add. The trim happens even when the message is not added.
                if (Singleton<PlayerStat>.Instance.ChatMessages.Count > 24) Singleton<PlayerStat>.Instance.ChatMessages.RemoveAt(0);
                // A message without both avatar and name is not stored or forwarded, but it can
                // still make the panel blink below.
                if (jsonParse.ContainsKey("avatar") && jsonParse.ContainsKey("name"))
                {
                    Singleton<PlayerStat>.Instance.ChatMessages.Add(new PlayerStat.ChatMessage { UId = (string)jsonParse["uid"], Message = (string)jsonParse["text"], imageUrl = (string)jsonParse["avatar"], uname = (string)jsonParse["name"] });
                    var panelMessage = Singleton<ShowHideiTweenPanelChat>.Instance.panelStat;
                    // Listeners are called only while the chat panel is visible. When hidden, the
                    // message is only stored in the history.
                    if (panelMessage != null)
                        if (OnChatMessage != null && panelMessage.activeSelf)
                            OnChatMessage((string)jsonParse["uid"], (string)jsonParse["text"], (string)jsonParse["name"], (string)jsonParse["avatar"]);
                }
                var panelMessages = Singleton<ShowHideiTweenPanelChat>.Instance.panelStat;
                var isBlink = true;
                if (panelMessages != null)
                {
                    if (GUIManager.testVersion)
                        Debug.Log("chatmessage: find chat panel");
                    // The blink flag defaults to true, yet the blink runs only when the panel
                    // exists and is inactive.
                    isBlink = !panelMessages.activeSelf;

                    UIChatController chatController = panelMessages.GetComponent<UIChatController>();
                    if (chatController != null && chatController.ChatBlinkPanel != null)
                    {
                        var anim = chatController.ChatBlinkPanel.GetComponent<Animator>();

                        if (anim != null && isBlink)
                        {
                            anim.SetBool("BlinkBool", true);
                        }
                    }
                }
            }

            // NEW ACHIEVEMENT
            if ((string)jsonParse["msgid"] == "newachievement")
            {
                if (GUIManager.testVersion)
                    if (jsonParse.ContainsKey("achievement"))
                        Debug.LogWarning("newachievement -> " + (long)jsonParse["achievement"]);

                // The achievement and its level are read unconditionally, even though the log line
                // above checks for the key.
                long achievement = (long)jsonParse["achievement"];
                long achlevel = (long)jsonParse["level"];

                // Achievement 1 at level 3 additionally records the OpenMine150Blocks event before
                // the popup is shown.
                if (achievement == 1 && achlevel == 3)
                {
                    Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.OpenMine150Blocks);
                }

                Singleton<GUIManager>.Instance.ShowAchievementPopUp(achievement, achlevel, (long)jsonParse["diamonds"]);
                // Stats are refreshed so that diamonds awarded with the achievement appear.
                GetPlayerStats();
            }

            // CHECK ANDROID PURCHASE
            if ((string)jsonParse["msgid"] == "checkandroidpurchase")
            {
                if (GUIManager.testVersion)
                    Debug.LogWarning("Checkandroidpurchase -> " + (long)jsonParse["status"]);
                if (OnCheckAndroidPurchase != null)
                {
                    // The status reaches the listener as an int. Without a listener, it is only
                    // logged in test builds.
                    int status = (int)(long)jsonParse["status"];
                    OnCheckAndroidPurchase(status);
                }

            }

            // ADVERTISEMENT
            if ((string)jsonParse["msgid"] == "awardforads")
            {
                // Award for ads carries no values here, so stats are simply refreshed.
                GetPlayerStats();
            }

            // QUEST
            if ((string)jsonParse["msgid"] == "queststart")
            {
                int questId = (int)(long)jsonParse["questid"];
                int goalType = (int)(long)jsonParse["goaltype"];
                int goalCount = (int)(long)jsonParse["goalcount"];
                int rewardType = (int)(long)jsonParse["rewardtype"];
                int rewardCount = (int)(long)jsonParse["rewardcount"];

                if (Singleton<GUIManager>.Instance.analyticsObj != null)
                    Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Quest").SetEventAction("startQuest"));


                // The quest object is created on first use and then reused, with all fields
                // overwritten and progress reset to 0.
                if (Singleton<PlayerStat>.Instance.userQuest == null)
                    Singleton<PlayerStat>.Instance.userQuest = new UserQuestInfo();

                Singleton<PlayerStat>.Instance.userQuest.questID = questId;
                Singleton<PlayerStat>.Instance.userQuest.amountType = goalType;
                Singleton<PlayerStat>.Instance.userQuest.amountAll = goalCount;
                Singleton<PlayerStat>.Instance.userQuest.amountCur = 0;
                Singleton<PlayerStat>.Instance.userQuest.rewardType = rewardType;
                Singleton<PlayerStat>.Instance.userQuest.reward = rewardCount;
                Singleton<PlayerStat>.Instance.userQuestActive = true;
                Singleton<ShowHideiTweenPanelZoom>.Instance.ShowPanelUserQuest();
                Singleton<GUIManager>.Instance.ShowScreenTaskUser();
            }

            if ((string)jsonParse["msgid"] == "queststate")
            {
                int questId = (int)(long)jsonParse["questid"];
                int goalType = (int)(long)jsonParse["goaltype"];
                int goalCount = (int)(long)jsonParse["goalcount"];
                int goalCurCount = (int)(long)jsonParse["currentcount"];
                int rewardType = (int)(long)jsonParse["rewardtype"];
                int rewardCount = (int)(long)jsonParse["rewardcount"];

                // When a consumable manager is active, it takes the quest state, and PlayerStat's
                // quest is left untouched.
                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                if (bomb)
                {
                    bomb.SetQuestState(questId, goalType, goalCount, goalCurCount, false);
                }
                else
                {
                    if (Singleton<PlayerStat>.Instance.userQuest == null)
                        Singleton<PlayerStat>.Instance.userQuest = new UserQuestInfo();

                    Singleton<PlayerStat>.Instance.userQuest.questID = questId;
                    Singleton<PlayerStat>.Instance.userQuest.amountType = goalType;
                    Singleton<PlayerStat>.Instance.userQuest.amountAll = goalCount;
                    Singleton<PlayerStat>.Instance.userQuest.amountCur = goalCurCount;

                    // The first state shows the quest panel. Later states only refresh the panel's
                    // info.
                    if (!Singleton<PlayerStat>.Instance.userQuestActive)
                    {
                        Singleton<PlayerStat>.Instance.userQuestActive = true;
                        Singleton<ShowHideiTweenPanelZoom>.Instance.ShowPanelUserQuest();
                    }
                    else
                        Singleton<ShowHideiTweenPanelZoom>.Instance.panelUserQuest.GetComponent<UserQuestMiniWinInfo>().InitializeInfo();
                }
            }

            if ((string)jsonParse["msgid"] == "questcompleted")
            {
                int questId = (int)(long)jsonParse["questid"];
                int goalType = (int)(long)jsonParse["goaltype"];
                int goalCount = (int)(long)jsonParse["goalcount"];
                int rewardType = (int)(long)jsonParse["rewardtype"];
                int rewardCount = (int)(long)jsonParse["rewardcount"];

                if (Singleton<GUIManager>.Instance.analyticsObj != null)
                    Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Quest").SetEventAction("completeQuest"));

                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                if (bomb)
                {
                    // Completion passes goalCount as the current count, so progress reads as full.
                    bomb.SetQuestState(questId, goalType, goalCount, goalCount, true);
                }
                else
                {
                    if (Singleton<PlayerStat>.Instance.userQuest == null)
                        Singleton<PlayerStat>.Instance.userQuest = new UserQuestInfo();

                    Singleton<PlayerStat>.Instance.userQuest.questID = questId;
                    Singleton<PlayerStat>.Instance.userQuest.amountType = goalType;
                    Singleton<PlayerStat>.Instance.userQuest.amountAll = goalCount;
                    Singleton<PlayerStat>.Instance.userQuest.amountCur = goalCount;

                    Singleton<ShowHideiTweenPanelZoom>.Instance.HidePanelUserQuest();

                    Singleton<GUIManager>.Instance.ShowScreenTaskUser();

                    // Finishing quest 2 triggers a moves refresh.
                    if (questId == 2)
                        GetMovesState();
                }
            }

            if ((string)jsonParse["msgid"] == "objectspawn")
            { 
                int type = (int)(long)jsonParse["type"];
                var position = (List<object>)jsonParse["position"];
                int idChunk = (int)(long)position[0];
                Point point = Utils.ConvertServerChankToLocal(idChunk);
                int tileId = (int)(long)position[1];
                // Decoded with modulo instead of subtraction. The result is the same, for example
                // tileId 47 gives x = 7 and y = 4.
                int x = tileId % 10;
                int y = tileId / 10;
                Vector2 chunkOrigin = new Vector2(StaticData.TileSize * StaticData.ColumnsInAMap * point.X, StaticData.TileSize * StaticData.RowsInAMap * point.Y);
                Vector2 newPosition = new Vector2(chunkOrigin.x + x * StaticData.TileSize, chunkOrigin.y + y * StaticData.TileSize);
                newPosition.x /= StaticData.PixelsPreMeter;
                // The offset is 0.8 units here, slightly larger than the 0.75 used for treasures
                // and diamonds.
                newPosition.x += 0.8f;
                newPosition.y /= StaticData.PixelsPreMeter;
                newPosition.y += 0.8f;

                // The tile lookup needs the chunk to be loaded in TempMapStorage, because the
                // result is used without a null check.
                var map = sampleInfiniteWorldGame.TempMapStorage.GetMapAt(point);
                var tile = map.GetTile(x,y);

                var bomb = Singleton<GUIManager>.Instance.GetConsumableManager();
                if (bomb)
                {
                    bomb.SetSpawnObject(type, tile, newPosition);
                }
                else
                {
                    // Without a consumable manager, a worm prefab is created at z = -1 and linked
                    // to the tile, whatever the type value.
                    GameObject worm = (GameObject)Instantiate(Resources.Load("Prefabs/WormObject"), new Vector3(newPosition.x, newPosition.y, -1), Quaternion.identity);

                    tile.wormObject = worm; 
                }
            }

            // GLOBALQUESTSTATE
            if ((string)jsonParse["msgid"] == "globalqueststate")
            {
                int state = (int)(long)jsonParse["state"];
                int globalcurrent = (int)(long)jsonParse["globalcurrent"];
                int globalmax = (int)(long)jsonParse["globalmax"];
                int usercurrent = (int)(long)jsonParse["usercurrent"];
                int usermax = (int)(long)jsonParse["usermax"];
                int userreward = (int)(long)jsonParse["userreward"];
                int usercompleted = (int)(long)jsonParse["usercompleted"];

                GameObject panelGlobal = Singleton<ShowHideiTweenPanelZoom>.Instance.panelGlobalEvent;

                // The global quest state is shown only when the event panel and its controller
                // both exist. Otherwise it is dropped.
                if (panelGlobal != null)
                {
                    EventGlobalController eventGlobal = panelGlobal.GetComponent<EventGlobalController>();

                    if (eventGlobal != null)
                    {
                        eventGlobal.SetState(state, globalcurrent, globalmax, usercurrent, usermax, userreward, usercompleted);
                    }
                }
            }

            // GLOBALQUESTCHANGE
            if ((string)jsonParse["msgid"] == "globalquestchanged")
            {
                int oldstate = (int)(long)jsonParse["oldstate"];
                int newstate = (int)(long)jsonParse["newstate"];
                
                // An empty string is passed as the third argument.
                Singleton<ShowHideiTweenPanelZoom>.Instance.GlobalQuestChange(oldstate, newstate, string.Empty);
            }
        }
    }

    public void CheckAndroidPurchase(string receipt, string signature)
    {
        // The receipt is Base64-encoded from its bytes in the default encoding, so quotes in it
        // cannot break the JSON string. The signature is inserted as it is.
        receipt = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(receipt));

        string message = string.Format(@"{{""msgid"" : ""checkandroidpurchase"", ""receipt"" : ""{0}"", ""signature"" : ""{1}""}}", receipt, signature);

        SendToServer(message);
    }

    public void EndTimerAddTurn()
    {
        // Called when the moves-add timer finishes. It reports and resets the pending turn count.
        HitTile();
    }

    public void SendToServer(string str)
    {
        // Every outgoing request passes through here. In test builds the raw JSON is also logged
        // after being handed to the connection.
        Message message = new Message(str);
        myTCP.send(message);
        if (GUIManager.testVersion)
            Debug.Log("[CLIENT] -> " + str);
    }

    public void Disconnect(bool game)
    {
        // When leaving a game, the last hit position is saved first, and pending turns are flushed
        // only when CountTurn is nonzero. The disconnect message is sent in every case.
        if (game && Singleton<SampleInfiniteWorldGame>.Instance.lastPositionHit != string.Empty)
        {
            SavePostion(Singleton<SampleInfiniteWorldGame>.Instance.lastPositionHit);

            if (Singleton<PlayerStat>.Instance.CountTurn != 0)
            {
                HitTile();
            }
        }

        string message = string.Format(@"{{""msgid"" : ""disconnect"", ""game"" : {0} }}", game);

        SendToServer(message);
    }

    public void Reconnect()
    {
        // Re-arms automatic retries, then reconnects and logs in directly. Unlike Update, it has
        // no try block, skips the web-player check, and starts no Ping coroutine.
        Accept = true;
        Singleton<GUIManager>.Instance.ShowReconnectionWindow(false);
        myTCP.setupSocket();
        myTCP.Connect();
        Login(SystemInfo.deviceUniqueIdentifier, 1);
    }

    private void OnApplicationQuit()
    {
        if (myTCP.socketReady)
        {
            // A notification is considered only below 100 turns, and sent only when more than 50
            // are missing and notifications are enabled.
            if (Singleton<PlayerStat>.Instance._countTurn < 100)
            {
                int countMove = 100 - Singleton<PlayerStat>.Instance._countTurn;
                if (countMove > 50 && Singleton<GUIManager>.Instance.notificationEnabled)
                {
                    if (GUIManager.testVersion)
                        Debug.Log("notification");
                    int seconds = 0;
                    int minutes = 0;
                    // The wait is missing turns times the recovery time per move. For example,
                    // with 70 missing turns and 90 seconds per move, 6300 s gives 105 minutes and
                    // 0 seconds.
                    seconds = (countMove * (StaticData.recoveryMoveSeconds)) % 60;
                    minutes = (countMove * (StaticData.recoveryMoveSeconds)) / 60;
                    // Each notification takes the next id from PlayerPrefs, wrapping back to 1
                    // after 10000. The id is stored so that OnApplicationPause can cancel it.
                    int id = (PlayerPrefs.GetInt("notif_id", 1) + 1);
                    if (id > 10000) id = 1;
                    LocalNotification.SendNotification(id, new System.TimeSpan(0, minutes, seconds), Localization.Get("notif_title"), Localization.Get("notif_message"));
                    PlayerPrefs.SetInt("notif_id", id);
                }
            }
            // The socket is closed on quit only when it was ready.
            myTCP.closeSocket();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (GUIManager.testVersion)
            Debug.Log("OnApplicationPause: " + pauseStatus);

        if (!pauseStatus)
        {
            if (GUIManager.testVersion)
                Debug.Log("Notification: CancelAllNotifications");
            // On resume, only the most recently stored notification id is cancelled.
            LocalNotification.CancelNotification(PlayerPrefs.GetInt("notif_id", 1));

            if (GUIManager.testVersion)
                Debug.Log("socketReady: " + myTCP.socketReady);
            // A live socket gets the pending turns and a moves refresh. A dead one is reconnected,
            // which also logs in again.
            if (myTCP.socketReady)
            {
                HitTile();
                GetMovesState();
            }
            else
                Reconnect();

            // pauseType 0 marks an ordinary pause, after which a running game returns to level
            // selection. A billing pause set by BuyCristalOnMobile keeps the player in the game.
            if (Singleton<SampleInfiniteWorldGame>.Instance.GameWork && Singleton<GUIManager>.Instance.pauseType == 0)
            {
                if (GUIManager.testVersion)
                    Debug.Log("GameWork: run ReturnScreenSelectLevel");
                Singleton<GUIManager>.Instance.ReturnScreenSelectLevel();
            }

            // Reset after every resume, so only the next pause is treated as a billing pause.
            Singleton<GUIManager>.Instance.pauseType = 0;
        }
        else
        {
            if (Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
            {
                if (Singleton<PlayerStat>.Instance._countTurn < 100)
                {
                    int countMove = 100 - Singleton<PlayerStat>.Instance._countTurn;
                    if (countMove > 50 && Singleton<GUIManager>.Instance.notificationEnabled)
                    {
                        if (GUIManager.testVersion)
                            Debug.Log("notification");
                        int seconds = 0;
                        int minutes = 0;
                        seconds = (countMove * (StaticData.recoveryMoveSeconds)) % 60;
                        minutes = (countMove * (StaticData.recoveryMoveSeconds)) / 60;
                        int id = (PlayerPrefs.GetInt("notif_id", 1) + 1);
                        if (id > 10000) id = 1;
                        LocalNotification.SendNotification(id, new System.TimeSpan(0, minutes, seconds), Localization.Get("notif_title"), Localization.Get("notif_message"));
                        PlayerPrefs.SetInt("notif_id", id);
                    }
                }

                // Going to background closes the socket only for an ordinary pause while a game
                // runs. During billing the connection stays open.
                if (Singleton<GUIManager>.Instance.pauseType == 0)
                    myTCP.closeSocket();
            }
        }
    }

    public void BuyCristalOnMobile(GameObject go)
    {
        // Marks the coming pause as billing before the store UI takes focus, and sends a ping with
        // immunity set.
        Singleton<GUIManager>.Instance.pauseType = (int)PauseType.Billing;
        PingWithImmunity(true);
        if (iapManager != null)
            iapManager.BuyCrystals(go.name);
    }

    public void BindSocial(int socialType, string uid, string userName, string urlAvatar)
    {
        if (GUIManager.testVersion)
            Debug.Log("BindSocial status=1");
        // Name and avatar go through Json.Serialize for quoting and escaping, while socialid is
        // sent as a quoted string and status is fixed at 1.
        string message = string.Format(@"{{ ""socialid"" : ""{0}"", ""socialuid"" : ""{1}"", ""msgid"" : ""bindsocial"", ""name"":{2}, ""avatar"":{3}, ""status"" : {4}}}", socialType, uid, Json.Serialize(userName), Json.Serialize(urlAvatar), 1);
        SendToServer(message);
    }

    public void BindSocial(int socialType, string uid, int status)
    {
        string message = string.Format(@"{{ ""socialid"" : ""{0}"", ""socialuid"" : ""{1}"", ""msgid"" : ""bindsocial"", ""status"" : {2}}}", socialType, uid, status);
        SendToServer(message);
    }

    public void UseEquipment(int idChank, int idTile, int idEquipment)
    {
        if (GUIManager.testVersion)
            Debug.Log("useequipment: " + idChank + ", " + idTile);
        // Placeholders {0} and {1} fill "pos" and {2} fills "id", so the argument order differs
        // from the order in the text.
        string message = string.Format(@"{{ ""msgid"" : ""useequipment"", ""id"" : {2}, ""pos"" : [{0},{1}] }}", idChank, idTile, idEquipment);
        SendToServer(message);


        if (Singleton<GUIManager>.Instance.analyticsObj != null)
            Singleton<GUIManager>.Instance.analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Equipment").SetEventAction(idEquipment == 1 ? "bomb" : "aviabomb"));
    }

    public void TapWorm()
    {
        // Type 1 is fixed, reporting that the worm object was used.
        string message = string.Format(@"{{ ""msgid"" : ""objectused"", ""type"" : {0}}}", 1);
        SendToServer(message);
    }

    public void TakeTreasure(int idChank, int idTile, int z)
    {
        // Sends [chunk, tile, depth], the same order that the treasure handlers read.
        string message = string.Format(@"{{ ""msgid"" : ""taketreasure"", ""position"":[{0},{1},{2}]}}", idChank, idTile, z);
        SendToServer(message);
    }

    public void SetDungeonPayment(int diamonds)
    {
        // Reports the diamonds paid to enter a dungeon.
        string message = string.Format(@"{{ ""msgid"" : ""payment"", ""diamonds"":{0}}}", diamonds);
        SendToServer(message);
    }

    public void SetDungeonReward(int diamonds, int itemType, int itemId, int itemAmount)
    {
        // Sends the dungeon reward fields that StartDungeon received from the dungeon message.
        string message = string.Format(@"{{ ""msgid"" : ""rewarddungeon"", ""diamonds"":{0}, ""itemtype"":{1}, ""itemid"":{2}, ""itemamount"":{3}}}", diamonds, itemType, itemId, itemAmount);
        SendToServer(message);
    }

    public void PingWithImmunity(bool immunity)
    {
        // The immunity flag is written through string.Format's bool formatting. The Ping coroutine
        // sends false, and billing sends true.
        string message = string.Format(@"{{ ""msgid"" : ""ping"", ""immunity"":{0}}}", immunity);
        SendToServer(message);
    }

    public void ResetStatCurrentUser()
    {
        // Resetting stats is implemented as an ad award of 200.
        AdvertisementDiamonds(200);
    }

    public void AdvertisementDiamonds(int count)
    {
        if (GUIManager.testVersion)
            Debug.Log("AdvertisementDiamonds");
        // count is sent as a quoted string, unlike the numeric fields in other messages. The
        // server's awardforads reply triggers a stats refresh.
        string message = string.Format(@"{{ ""count"" : ""{0}"", ""msgid"" : ""awardforads""}}", count);
        SendToServer(message);
    }
}
