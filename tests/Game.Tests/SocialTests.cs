/*
 * Checks VK and Facebook sign-in, account conflicts, friends, rating, chat, gifts, invites and
 * sharing against the test server. Other players are raw TCP clients that log in and may bind a VK
 * id, so the server holds their records before this client asks for them. The constructor and
 * Dispose both reset shared static state. That state is the VK LoggedIn handler reached by
 * reflection, both networks' sign-in and sent lists, and saved preferences, so each test starts
 * and ends signed out. VK sign-in takes the user id from LoginUser, reset to 1001.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using com.calroRix.VkUnityPlugin;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class SocialTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance per test, so calling Dispose here clears whatever an earlier
	/// test left in the statics.
	/// </summary>
	public SocialTests() { Dispose(); }

	/// <summary>
	/// The private LoggedIn field is read so tests can clear its handlers and count how many are
	/// subscribed.
	/// </summary>
	static readonly FieldInfo loggedIn = typeof(VkApi).GetField("LoggedIn", BindingFlags.Instance | BindingFlags.NonPublic);

	public void Dispose()
	{
		// Nulling the field drops every handler subscribed during a test before Logout runs.
		loggedIn.SetValue(VkApi.VkApiInstance, null);
		VkApi.VkApiInstance.Logout();
		VkApi.LoginUser = 1001;
		VkApi.Sent.Clear();
		FB.LogOut();
		FB.Sent.Clear();
		PlayerPrefs.DeleteAll();
	}

	// Another player's game on the same server, signed in with a VK id.
	sealed class Other : IDisposable
	{
		readonly TcpClient client;
		readonly StreamWriter writer;

		/// <summary>
		/// Logs in with uid dev-&lt;vkId&gt;. When a name is given, it also binds VK id vkId with
		/// that name and an avatar URL built from the id.
		/// </summary>
		public Other(Session s, string vkId, string name)
		{
			client = new TcpClient("127.0.0.1", s.Server.Port);
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			Send("{\"msgid\":\"login\",\"uid\":\"dev-" + vkId + "\",\"version\":19,\"status\":1}");
			if (name != null) Send("{\"msgid\":\"bindsocial\",\"socialid\":\"1\",\"socialuid\":\"" + vkId + "\",\"name\":\"" + name + "\",\"avatar\":\"https://vk.example/photo/" + vkId + "_50.jpg\",\"status\":1}");
			// Polls up to 100 times, 20 ms apart, for the record under the VK id, or under the dev
			// uid when unbound. After about two seconds it carries on without failing.
			for (int i = 0; i < 100 && s.Server.Find(name == null ? "dev-" + vkId : vkId) == null; i++) Thread.Sleep(20);
		}

		/// <summary>
		/// Each message is one newline-ended JSON line, sent at once because AutoFlush is set.
		/// </summary>
		public void Send(string line) => writer.Write(line + "\n");

		public void Dispose() => client.Close();
	}

	static GUIManager Gui => Session.Get<GUIManager>();

	static void SignInVk(Session s)
	{
		// Waits for a level so the device login has finished before VK sign-in starts.
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
		Gui.LoginInVk();
	}

	[Fact]
	public void VkSignInBindsTheAccountAndReadsFriendsWhoPlay()
	{
		using var s = new Session();
		using var anna = new Other(s, "1002", "Anna");
		SignInVk(s);
		// The friend bound with 1002 must arrive with a full name, and the server's record for
		// this device must carry social uid 1001 and its name.
		s.Until(() => Session.Get<PlayerStat>().friends.TryGetValue("1002", out var f) && f._name == "Anna Smirnova");
		var me = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		Assert.Equal(("1001", "Ivan"), (me.SocialUid, me.Name));
		Assert.Contains("texture GUIManager/avaTexture: https://vk.example/photo/1001_50.jpg", s.Seen);
		// Exactly one friend must be listed.
		Assert.Single(Session.Get<PlayerStat>().friends);
		Gui.UnbindVk();
		// Unbinding must sign VK out and remove the vk_user key.
		Assert.False(VkApi.VkApiInstance.IsUserLoggedIn || PlayerPrefs.HasKey("vk_user"));
	}

	[Fact]
	public void RepeatedSocialChecksBeforeVkLoginKeepOneDeferredHandler()
	{
		using var s = new Session();
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
		// With vk_user saved but VK not yet signed in, three CheckSocialInit calls must leave a
		// single handler on LoggedIn.
		PlayerPrefs.SetString("vk_user", "1001");
		for (int i = 0; i < 3; i++) Gui.CheckSocialInit();
		Assert.Single(((Delegate)loggedIn.GetValue(VkApi.VkApiInstance)).GetInvocationList());
	}

	[Fact]
	public void FacebookSignInBindsTheAccountThroughFBManager()
	{
		using var s = new Session();
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
		Gui.FBLogin();
		// FBLogin must bind social uid 2001 on the server, set fbUID, and load the Facebook
		// avatar.
		s.Until(() => s.Server.Find(SystemInfo.deviceUniqueIdentifier).SocialUid == "2001");
		Assert.Equal("John", s.Server.Find(SystemInfo.deviceUniqueIdentifier).Name);
		Assert.Equal("2001", Session.Get<FBManager>().fbUID);
		s.Until(() => s.Saw("texture GUIManager/avaTexture: https://fb.example/picture/2001.jpg"));
		// Only one network at a time: VK is refused while Facebook is bound.
		Gui.LoginInVk();
		Assert.False(VkApi.VkApiInstance.IsUserLoggedIn);
		Gui.FBLogout();
		// FBLogout must sign out and remove fb_user.
		Assert.False(FB.IsLoggedIn || PlayerPrefs.HasKey("fb_user"));
	}

	[Fact]
	public void AccountActiveOnAnotherDeviceOffersToPlayHereOrQuit()
	{
		using var s = new Session();
		// A socket already bound to 1001 makes this client's VK sign-in raise the other-device
		// window.
		using var owner = new Other(s, "1001", "Ivan");
		SignInVk(s);
		s.Until(() => s.Saw("show GUIManager/windowOtherDeviceConnected"));
		// Yes signs VK out, removes vk_user and hides the window; No quits the app.
		Gui.OtherDeviceConnectedBtnYes();
		Assert.False(VkApi.VkApiInstance.IsUserLoggedIn || PlayerPrefs.HasKey("vk_user"));
		Assert.Contains("hide GUIManager/windowOtherDeviceConnected", s.Seen);
		Gui.OtherDeviceConnectedBtnNo();
		Assert.True(EngineHost.QuitCalled);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AccountWithItsOwnProgressOffersTheChoice(bool social)
	{
		using var s = new Session();
		// The other client disconnects at once, but its record with the bound id stays on the
		// server, so sign-in finds an account with its own progress.
		new Other(s, "1001", "Ivan").Dispose();
		var owner = s.Server.Find("1001");
		owner.Diamonds = 777;
		SignInVk(s);
		s.Until(() => s.Saw("show GUIManager/windowChoiceProgress"));
		var device = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		// Status 1 again takes on the account's progress; status 3 keeps this device's and moves the id to it.
		if (social) Gui.ChoiceProgressSocialNetBtn(); else Gui.ChoiceProgressDeviceBtn();
		s.Until(() => social ? Session.Get<PlayerStat>().Diamonds == 777 : device.SocialUid == "1001" && owner.SocialUid == null);
		Assert.Contains("hide GUIManager/windowChoiceProgress", s.Seen);
	}

	[Fact]
	public void FriendsScreenListsFriendsAndOpensTheirCardAndHall()
	{
		using var s = new Session();
		using var anna = new Other(s, "1002", "Anna");
		SignInVk(s);
		// Waits until some friend has a non-empty name, so the list is filled before the mail
		// screen opens.
		s.Until(() => Session.Get<PlayerStat>().friends.Values.Any(f => f._name != ""));
		Gui.ShowScreenMail();
		Gui.ScreenMailSetTabFriend();
		const string item = "label GUIManager/screenMailAndFriens/FriendsScroll/parentItemsFriends/ItemFriend(Clone)/";
		// The friend row must show the name, level 1 and pick count 1, and the card must repeat
		// the name and level with the pick1 sprite.
		s.Until(() => s.Saw(item + "Name: Anna Smirnova") && s.Saw(item + "Level: 1") && s.Saw(item + "Pick: 1"));
		Assert.Contains("texture GUIManager/screenMailAndFriens/FriendsScroll/parentItemsFriends/ItemFriend(Clone)/Avatar: https://vk.example/photo/1002_50.jpg", s.Seen);
		Gui.parentItemsFriends.GetComponentInChildren<UIItemFriend>().ShowPopUpInfo();
		s.Until(() => s.Saw("label GUIManager/windowsUserInfo/Name: Anna Smirnova") && s.Saw("label GUIManager/windowsUserInfo/Level: 1"));
		Assert.Contains("sprite GUIManager/buttonPickFriendInfo: pick1", s.Seen);
		var card = Gui.windowsUserInfo.GetComponent<UIWindowsUserInfo>();
		card.OpenPageSocial();
		// While bound to VK, the card's page button opens the VK profile of 1002.
		Assert.Contains("open url https://vk.com/id1002", s.Seen);
		Gui.ShowScreenHallFriends("1002");
		// Opening the friend's hall must store 1002 as the hall's UserId.
		Assert.Equal("1002", Gui.screenHall.GetComponent<UserId>().userId);
		// Signed in with Facebook instead, the card's page button opens facebook.com.
		Gui.UnbindVk();
		Gui.FBLogin();
		card.OpenPageSocial();
		Assert.Contains("open url https://facebook.com/1002", s.Seen);
		// A card opened with a texture already at hand shows that player's name.
		Gui.ShowWindowsUserInfo(new Texture2D(50, 50), "Boris Orlov", 2, "1003");
		s.Until(() => s.Saw("label GUIManager/windowsUserInfo/Name: Boris Orlov"));
	}

	[Fact]
	public void RatingListsRowsWithNamesAndShowsOwnPositionAndCards()
	{
		using var s = new Session();
		using var anna = new Other(s, "1002", "Anna");
		// A player with no network is also connected, for the row-count check below.
		using var unbound = new Other(s, "x", null);
		SignInVk(s);
		Gui.ShowScreenTop();
		var top = Gui.screenTop.GetComponent<TopController>();
		top.TabChanged(top.dayTabButton, true);
		const string row = "label GUIManager/screenTop/dayGridScroll/dayGrid/RatingRow(Clone)/";
		// Both bound players must get named rows in the day tab, with avatars loaded.
		s.Until(() => s.Saw(row + "Name: Anna Smirnova") && s.Saw(row + "Name: Ivan Petrov"));
		s.Until(() => s.Saw("texture GUIManager/screenTop/dayGridScroll/dayGrid/RatingRow(Clone)/Avatar: https://vk.example/photo/1002_50.jpg"));
		// The player without a network gets no row, and the pager counts only the rows.
		Assert.Equal((2, 2), (top.dayGrid.transform.childCount, top.dayScroll.countItem));
		top.OnNextButton();
		s.Until(() => s.Saw("label GUIManager/screenTop/allTimeGridScroll/allTimeGrid/RatingRow(Clone)/Name: Ivan Petrov"));
		var rows = top.allTimeGrid.GetComponentsInChildren<RationgRow>();
		// A row's card opens from the all-time grid.
		rows.First(r => r.udid == "1002").ShowFriendInfo();
		s.Until(() => s.Saw("label GUIManager/windowsUserInfo/Name: Anna Smirnova"));
		top.ShowMyPossition();
		// A fixed 0.2-second wait comes before reading the grid, after which only this player's
		// row 1001 may remain.
		GameHost.Wait(0.2f);
		Assert.Equal(new[] { "1001" }, top.allTimeGrid.GetComponentsInChildren<RationgRow>().Select(r => r.udid));
	}

	[Fact]
	public void MyPositionFromTheLastPageGoesBackToTheFirst()
	{
		using var s = new Session();
		// Fifteen bound players that disconnect after binding, plus this one, give 16 rows. At
		// five rows per page that makes four pages, which the wait below requires.
		for (int i = 0; i < 15; i++) new Other(s, (2000 + i).ToString(), "P" + i).Dispose();
		SignInVk(s);
		Gui.ShowScreenTop();
		var top = Gui.screenTop.GetComponent<TopController>();
		top.TabChanged(top.dayTabButton, true);
		s.Until(() => top.dayScroll.countPage == 4);
		// Three NextPage calls move from page 1 to the last page.
		for (int i = 0; i < 3; i++) top.dayScroll.NextPage();
		// Five rows a page: the last page begins with row 15, the one before with row 10.
		Assert.Equal(-top.dayGrid.transform.GetChild(15).localPosition, top.dayScroll.transform.localPosition);
		top.dayScroll.PrevPage();
		Assert.Equal(-top.dayGrid.transform.GetChild(10).localPosition, top.dayScroll.transform.localPosition);
		top.ShowMyPossition();
		// ShowMyPossition must return to page 1 with the scroll at position zero.
		Assert.Equal((1, Vector3.zero), (top.dayScroll.currentPage, top.dayScroll.transform.localPosition));
	}

	[Fact]
	public void ChatLinesReachEveryoneWithSenderNameAndAvatar()
	{
		using var s = new Session();
		using var anna = new Other(s, "1002", "Anna");
		SignInVk(s);
		Session.Get<ShowHideiTweenPanelChat>().panelStatToggle.value = true;
		// With the chat toggle on and a network bound, the enabled panel must show.
		s.Until(() => s.Saw("show ShowHideiTweenPanelChat/panelStat/EnabledPanel"));
		anna.Send("{\"msgid\":\"chatmessage\",\"text\":\"hello\"}");
		const string msg = "label ShowHideiTweenPanelChat/panelStat/Grid/MessageRow(Clone)/";
		// The other client's line must carry its sender name in the colored prefix, along with the
		// sender's avatar.
		s.Until(() => s.Saw(msg + "Message: [E0E0E0]Anna:[-]  hello") && s.Saw("texture ShowHideiTweenPanelChat/panelStat/Grid/MessageRow(Clone)/Avatar: https://vk.example/photo/1002_50.jpg"));
		// Waits until the server holds this player under 1001 before sending, so the line comes
		// from the bound account.
		s.Until(() => s.Server.Find("1001") != null);
		Session.Get<UIChatController>().OnSendMessage("hi all");
		s.Until(() => s.Saw(msg + "Message: [E0E0E0]Ivan:[-]  hi all"));
	}

	[Fact]
	public void ChatLinesFollowingASendersFirstShowEvenWithoutAvatar()
	{
		using var s = new Session();
		using var miner = new Other(s, "x", null);
		SignInVk(s);
		Session.Get<ShowHideiTweenPanelChat>().panelStatToggle.value = true;
		s.Until(() => s.Saw("show ShowHideiTweenPanelChat/panelStat/EnabledPanel"));
		// Two lines from an unbound sender must both appear, named with its dev uid even though it
		// has no avatar. The grid must then hold exactly two rows.
		miner.Send("{\"msgid\":\"chatmessage\",\"text\":\"first\"}");
		miner.Send("{\"msgid\":\"chatmessage\",\"text\":\"second\"}");
		const string msg = "label ShowHideiTweenPanelChat/panelStat/Grid/MessageRow(Clone)/";
		s.Until(() => s.Saw(msg + "Message: [E0E0E0]Miner dev-x:[-]  first") && s.Saw(msg + "Message: [E0E0E0]Miner dev-x:[-]  second"));
		Assert.Equal(2, Session.Get<UIChatController>().Grid.GetComponentsInChildren<UIMessageRow>().Length);
	}

	[Fact]
	public void WithoutANetworkChatIsOfferedAndSocialScreensOpenSignIn()
	{
		using var s = new Session();
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
		Session.Get<ShowHideiTweenPanelChat>().panelStatToggle.value = true;
		// Without a network, the chat toggle must show the disabled panel.
		s.Until(() => s.Saw("show ShowHideiTweenPanelChat/panelStat/DisablePanel"));
		foreach (Action open in new Action[] { Gui.ShowScreenTop, Gui.ShowScreenMail, () => Gui.SocialShare("x"), Session.Get<UIChatController>().BuyVote })
		{
			// Hiding the sign-in screen before each action makes each check prove that this action
			// reopened it.
			Gui.HideScreenAut();
			open();
			Assert.True(Gui.screenAut.activeSelf);
		}
		// Neither the rating nor the mail screen may end up open.
		Assert.False(Gui.screenTop.activeSelf || Gui.screenMailAndFriens.activeSelf);
	}

	[Fact]
	public void GiftsAreSentListedWithinTheLimitAndCollected()
	{
		using var s = new Session();
		using var anna = new Other(s, "1002", "Anna");
		SignInVk(s);
		// Both the friend list and this player's server record must exist before the gift is sent.
		s.Until(() => Session.Get<PlayerStat>().friends.Count == 1 && s.Server.Find("1001") != null);
		var gifts = Gui.screenMailAndFriens.GetComponentInChildren<UIGiftController>(true);
		gifts.SendGiftToAllFriends();
		s.Until(() => s.Server.Find("1002").Gifts.Count == 1);
		// The friend sends a gift back.
		anna.Send("{\"msgid\":\"sendgifts\",\"friends\":[\"1001\"]}");
		s.Until(() => s.Server.Find("1001").Gifts.Count == 1);
		Session.Get<SocketScript>().GetGiftStatus();
		// GetGiftStatus must bring that gift into PlayerStat before the mail screen opens.
		s.Until(() => Session.Get<PlayerStat>().gifts.Count == 1);
		Gui.ShowScreenMail();
		Assert.Contains("label GUIManager/screenMailAndFriens/TabGifts/LimitOfGifts: friends_gift_count1hallofame_relic_from10", s.Seen);
		Assert.Contains("label GUIManager/screenMailAndFriens/TabGifts/GiftsScroll/Grid/GiftRow(Clone)/Count: +10", s.Seen);
		int extra = Session.Get<PlayerStat>().CountTurnExtra;
		gifts.GetCurrentGift(gifts.Grid.GetComponentInChildren<UIGiftRow>().gameObject);
		// Collecting the row must add 10 extra moves and empty the gift list.
		s.Until(() => Session.Get<PlayerStat>().CountTurnExtra == extra + 10 && Session.Get<PlayerStat>().gifts.Count == 0);
	}

	[Fact]
	public void InvitesGoToTickedVkFriendsOrThroughFacebooksDialog()
	{
		using var s = new Session();
		SignInVk(s);
		Application.isMobilePlatform = true;
		Gui.ShowScreenMail();
		Gui.ShowInviteFriends();
		var items = Gui.parentInviteItemsFriends.GetComponentsInChildren<UIInviteItemFriend>();
		// The invite list must hold VK friends 1002, 1003 and 1004 in that order.
		Assert.Equal(new[] { "1002", "1003", "1004" }, items.Select(i => i.uid));
		items[1].Toggle();
		Gui.PostInvitesToFriends();
		// Ticking only the second item must send a single invite request, for 1003.
		Assert.Equal(new[] { "apps.sendRequest?user_id=1003&type=invite" }, VkApi.Sent);
		Gui.UnbindVk();
		Gui.FBLogin();
		Gui.ShowInviteFriends();
		// After switching to Facebook, opening the invite screen must send one request to 2003
		// with the invite text.
		Assert.Equal(new[] { "request 2003 Come and dig for diamonds with me!" }, FB.Sent);
	}

	[Fact]
	public void SharingPostsThroughTheBoundNetwork()
	{
		using var s = new Session();
		SignInVk(s);
		Gui.SocialShare("my find");
		// While bound to VK, sharing must send exactly one wall post, on the wall of 1001.
		Assert.StartsWith("wall.post?owner_id=1001&", Assert.Single(VkApi.Sent));
		Gui.UnbindVk();
		Gui.FBLogin();
		Gui.SocialShare("my find");
		// After switching to Facebook, sharing must send exactly one request, ending with the
		// shared text.
		Assert.EndsWith("Mine world my find", Assert.Single(FB.Sent));
	}
}
