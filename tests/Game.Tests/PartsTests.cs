/*
 * Builds small scenes by hand to test single game scripts: the VK web and native bridges, tile
 * grid and chunk generation, editor tools, UI helpers, timers, tweens and animations. Make adds a
 * component while its object is inactive, fills its placeholders and then restores the object's
 * active state, so the component wakes with its references set. Scene resets the engine at its
 * start and at its end, and collects log lines in between. EngineHost.Step and Run advance frames
 * between calls, and EngineHost.ExternalCalls records the page calls made by the VK wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using InfiniteWorld;
using InfiniteWorld.Implementations;
using UnityEngine;
using VK.Core;
using VK.VKApi;
using Xunit;

// Parts reached by calls rather than screens, each in a small scene the test builds.
public class PartsTests
{
	// A scene script that takes VK answers by method name, as the page's callbacks reach it.
	public class VKReceiver : MonoBehaviour
	{
		public readonly List<string> Got = new List<string>();
		/// <summary>
		/// Takes any answer as a raw JSON string and keeps the answers in arrival order.
		/// </summary>
		public void OnProfiles(string json) { Got.Add(json); }
	}

	// Records the iTween event callbacks a window's tweens send.
	public class Recorder : MonoBehaviour
	{
		public readonly List<string> Got = new List<string>();
		/// <summary>
		/// These are private, so they are reached only through SendMessage by name.
		/// </summary>
		void Shown() { Got.Add("Show"); }
		void Shown2() { Got.Add("Show2"); }
	}

	// A scene object as loaded: its references filled, then woken.
	static T Make<T>(GameObject go = null) where T : Component
	{
		// An object passed in inactive stays inactive after the call, and a component already on
		// it is reused instead of a second one being added.
		go = go ?? new GameObject(typeof(T).Name);
		bool active = go.activeSelf;
		go.SetActive(false);
		var c = go.GetComponent<T>() ?? go.AddComponent<T>();
		EngineHost.FillPlaceholders(go);
		go.SetActive(active);
		return c;
	}

	// A fresh scene whose log lines are kept.
	sealed class Scene : System.IDisposable
	{
		public readonly List<string> Logs = new List<string>();
		/// <summary>
		/// Resets the engine at both ends and sends logging back to the console when disposed, so
		/// lines land in Logs only while the scene lives.
		/// </summary>
		public Scene() { EngineHost.Reset(); EngineHost.LogOutput = Logs.Add; }
		public void Dispose() { EngineHost.Reset(); EngineHost.LogOutput = System.Console.WriteLine; }
	}

	[Fact]
	public void VKApiWrappersSendTheirMethodAndTheAnswerReachesTheCallback()
	{
		using var scene = new Scene();
		var receiver = Make<VKReceiver>();
		Make<VKRequests>();
		EngineHost.Step();
		VKUsers.GetProfiles("1,2", UsrFields.sex | UsrFields.photo_50, NameCase.gen, receiver.OnProfiles);
		VKWall.Post(7, "hi", receiver.OnProfiles);
		string members = null;
		VKGroups.IsMember("5", "7", "", 0, s => members = s);
		// Each wrapper call becomes one external call holding the method, its parameters as
		// name:value pairs joined by ';', and the callback's method name.
		Assert.Equal("VKApi(getProfiles, uids:1,2;fields:sex,photo_50;name_case:gen, OnProfiles)", EngineHost.ExternalCalls[0]);
		Assert.Equal("VKApi(wall.post, owner_id:7;message:hi, OnProfiles)", EngineHost.ExternalCalls[1]);
		// A lambda callback is sent under a generated name beginning with VKCallback; answering
		// that name reaches the lambda, as members shows below.
		Assert.StartsWith("VKApi(groups.isMember, group_id:5;user_id:7;user_ids:;extended:0, VKCallback", EngineHost.ExternalCalls[2]);
		JSCore.Response("OnProfiles", "[{\"id\":1}]");
		// Takes the generated name from the last ', ' part of the call and drops the closing
		// parenthesis.
		JSCore.Response(EngineHost.ExternalCalls[2].Split(", ").Last().TrimEnd(')'), "1");
		Assert.Equal(new[] { "[{\"id\":1}]" }, receiver.Got);
		Assert.Equal("1", members);
		// Initted is static, so the finally clears it for the tests that follow.
		try
		{
			JSCore.Response("OnVKInit", "");
			Assert.True(VKRequests.Initted);
		}
		finally { VKRequests.Initted = false; }
	}

	// The app's own wrappers are internal to the game, so they are reached by name.
	static void CallVK(string type, string method, params object[] args) => typeof(VKUsers).Assembly.GetType("VK.VKApi." + type).GetMethod(method).Invoke(null, args);

	[Fact]
	public void VKApiWrappersLeaveOutAnEmptyFirstFieldWithoutALeadingSeparator()
	{
		using var scene = new Scene();
		var receiver = Make<VKReceiver>();
		ResponseCallback back = receiver.OnProfiles;
		// The -1 and empty arguments are left out, so places.getCheckins carries only
		// longitude:30;count:5, with no leading ';'.
		CallVK("VKPlaces", "PlacesGetCheckins", -1, 30, "", -1, -1, 5, "", "", "", back);
		CallVK("VKPlaces", "PlacesGetCountries", "", "RU", back);
		CallVK("VKApp", "GetMessages", -1, 3, back);
		CallVK("VKApp", "GetAds", -1, AdsType.AllAds, "", 10, back);
		Assert.Equal(new[] { "VKApi(places.getCheckins, longitude:30;count:5, OnProfiles)", "VKApi(places.getCountries, code:RU, OnProfiles)",
			"VKApi(getMessages, session:3, OnProfiles)", "VKApi(getAds, type:AllAds;min_price:10, OnProfiles)" }, EngineHost.ExternalCalls);
	}

	[Fact]
	public void NativeVKBridgeCallsThePluginAndRaisesEventsFromItsAnswers()
	{
		using var scene = new Scene();
		// Calls is a static list, so it is emptied before this test's calls are compared.
		AndroidJavaObject.Calls.Clear();
		Assert.True(SocialManager.sharedInstance.InitSocialByIndex(SocialIndex.VKontakte));
		var vk = SocialManager.sharedInstance.GetSocialByIndex(SocialIndex.VKontakte);
		EngineHost.Step();
		string login = null;
		SocialUser user = null;
		List<SocialUser> friends = null;
		// Each handler keeps only the last payload, so a later callback overwrites an earlier one.
		vk.OnLogin += (id, token) => login = id + "/" + token;
		vk.OnGetUserData += u => user = u;
		vk.OnGetFriends += f => friends = f;
		vk.Init();
		vk.Login();
		var listener = GameObject.Find("VKListener");
		// Plug-in answers are fed in as SendMessage calls to the VKListener object, named by
		// callback method.
		listener.SendMessage("LoginCallback", "{\"userID\":\"77\",\"access_token\":\"tok\"}");
		vk.GetUserData();
		listener.SendMessage("GetUserDataCallback", "{\"id\":77,\"first_name\":\"Ivan\",\"photo_200\":\"p.png\",\"sex\":2,\"bdate\":\"2000-01-01\"}");
		vk.GetFriends();
		listener.SendMessage("GetFriendsCallback", "[{\"id\":5,\"first_name\":\"Olga\",\"sex\":1},{\"id\":6,\"first_name\":\"Oleg\"}]");
		vk.InviteAllFriends();
		SocialManager.sharedInstance.postAllToWall("I dug 100 blocks");
		Assert.Equal("77/tok", login);
		Assert.True(vk.IsLoggedIn);
		// The answer has no country, and Country comes out empty. Sex 2 reads as male, and Age is
		// the current year minus the birth year in bdate.
		Assert.Equal(("77", "Ivan", "", true, System.DateTime.Now.Year - 2000), (user.ID, user.Name, user.Country, user.Male, user.Age));
		Assert.Equal(new[] { "Olga", "Oleg" }, friends.Select(f => f.Name));
		Assert.False(friends[0].Male);
		const string java = "com.VKPlugin.SocialVKPlugin.SocialVKWrapper.";
		// Every bridge call reaches the Java wrapper class once and in call order, with its
		// argument inside the parentheses.
		Assert.Equal(new[] { "Init(YOUR_VK_APP_ID)", "Login()", "GetUserData()", "GetFriends()", "InviteAllFriends()", "PostTextToWall(I dug 100 blocks)" }.Select(c => java + c), AndroidJavaObject.Calls);
		// A second friends answer replaces the list instead of adding to it.
		listener.SendMessage("GetFriendsCallback", "[{\"id\":7,\"first_name\":\"Pavel\"}]");
		Assert.Equal(new[] { "Pavel" }, friends.Select(f => f.Name));
	}

	[Fact]
	public void NativeVKErrorRaisesTheLoginErrorEvent()
	{
		using var scene = new Scene();
		var vk = new SocialVK();
		string error = null;
		vk.OnLoginError += e => error = e;
		vk.Login();
		// The error JSON reaches OnLoginError exactly as it came, unparsed.
		vk.ErrorCallback("{\"error\":\"canceled\"}");
		Assert.Equal("{\"error\":\"canceled\"}", error);
	}

	[Fact]
	public void TileGridBuildsNamedTileObjectsAndTheMapFadesTheRingAroundTheLowCell()
	{
		using var scene = new Scene();
		var game = Make<TileEngine.Game1>();
		game.tile = EngineHost.NewPrefab("tile");
		game.tile.AddComponent<tk2dSprite>();
		EngineHost.Step();
		// The prefab itself carries a tk2dSprite, so it is left out of the count.
		var tiles = Object.FindObjectsOfType<tk2dSprite>().Where(s => s.gameObject != game.tile).ToList();
		Assert.Equal(6 * 11, tiles.Count);
		Assert.Contains(tiles, s => s.name == "4-4-32" && s.transform.position == new Vector3(6f, 6f, 0f));
		// Cell offsets step 1.5 world units: offset -3 sits at 1.5 and -1 at 4.5. The corner cell
		// is faded to alpha 0.1, while the nearer cell stays fully opaque.
		var corner = tiles.Single(s => s.transform.position == new Vector3(1.5f, 1.5f, 0f));
		Assert.Equal(("-3 -3", 0.1f), (corner.name, corner.color.a));
		var near = tiles.Single(s => s.transform.position == new Vector3(4.5f, 4.5f, 0f));
		Assert.Equal(("-1 -1", 1f), (near.name, near.color.a));
	}

	[Fact]
	public void MapGeneratorFillsAChunkWithFirstLayerTilesAndItsDebugBoxCoversIt()
	{
		using var scene = new Scene();
		var map = new MapGenerator(10, 10, StaticData.TileSize).CreateMap(new Point(1, -2));
		Assert.Equal(100, map.Tiles.Length);
		// Compares the enum values as integers, so this relies on L1_T1 to L1_T4 being numbered in
		// one run.
		Assert.All(map.Tiles.Cast<Tile>(), t => Assert.InRange((int)t.Type, (int)Tile.TileType.L1_T1, (int)Tile.TileType.L1_T4));
		// The chunk object is named from its Point, x then y, so (1, -2) gives Chank_1_-2.
		Assert.Equal("Chank_1_-2", map.objView.name);
		var box = map.objView.GetComponentInChildren<DebugDrawMap>();
		Assert.Equal(new Point(1, -2), box.point);
		// OnDrawGizmos is sent by name so that centerDraw gets computed.
		box.SendMessage("OnDrawGizmos");
		Assert.Equal(new Vector3(22.5f, -22.5f, 0f), box.centerDraw);
	}

	[Fact]
	public void EditorToolsGenerateAMenuChunkAndStepATileObjectThroughItsStates()
	{
		using var scene = new Scene();
		var menu = Make<ChankMenu>();
		menu.collectionData.spriteCollection = Make<tk2dSpriteCollectionData>();
		EngineHost.Step();
		menu.GenerateChank(3, 2);
		// GenerateChank(3, 2) names the sprites x_y, with x outer and y inner, and places them 1.5
		// units apart: the sixth, 2_1, sits at (3, 1.5).
		Assert.Equal(new[] { "0_0", "0_1", "1_0", "1_1", "2_0", "2_1" }, menu.batcherTile.batchedSprites.Select(s => s.name));
		Assert.Equal(new Vector3(3f, 1.5f, 0f), menu.batcherTile.batchedSprites[5].position);
		var names = menu.collectionData.spriteCollection.spriteNames;
		int firstLayer = menu.batcherTile.batchedSprites.Count(s => names[s.spriteId].StartsWith("l1_"));
		// Each first-layer tile, meaning one whose sprite name starts with l1_, gets exactly one
		// object sprite chosen from bush, stone_1, stump_1 or tree.
		Assert.Equal(firstLayer, menu.batcherTileObject.batchedSprites.Length);
		Assert.All(menu.batcherTileObject.batchedSprites, s => Assert.Contains(names[s.spriteId], new[] { "bush", "stone_1", "stump_1", "tree" }));

		var obj = Make<EditorObjectOnTile>(Make<tk2dSprite>().gameObject);
		obj.idSpriteSate = new List<int> { 5, 6, 7 };
		EngineHost.Step();
		// Each dig moves one step along idSpriteSate: two digs from state 0 show 7, and after
		// SetState(0) one dig shows 6.
		obj.Dig();
		obj.Dig();
		Assert.Equal(7, obj._tk2dSprite.spriteId);
		obj.SetState(0);
		obj.Dig();
		Assert.Equal(6, obj._tk2dSprite.spriteId);
		obj.Dig();
		// Two more digs run past the last state. By the next frame the object is destroyed, which
		// Unity's == then reports as null.
		obj.Dig();
		EngineHost.Step();
		Assert.True(obj == null);
	}

	[Fact]
	public void ConfigObjectAndButtonBrightnessWorkBesideTheScenesGUIManager()
	{
		using var scene = new Scene();
		// Points resource loading at a Resources folder in the test output directory.
		EngineHost.ResourcesPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources");
		var gui = Make<GUIManager>();
		var config = Make<ConfigObject>();
		var button = Make<ButtonBrightness>();
		button.objects = new[] { Make<UISprite>() };
		var material = button.objects[0].drawCall = new UIDrawCall { dynamicMaterial = new Material() };
		EngineHost.Step();
		Assert.Equal(10, config.ListDetailOnTilesConfig[9].idSpriteSate.Count);
		Assert.Contains(config.ListTilesConfig[1], t => t.typeTile == Tile.TileType.L1_T1);
		button.SendMessage("OnHover", true);
		EngineHost.Run(0.3f);
		Assert.Same(gui.atlasBrightness, button.objects[0].atlas);
		Assert.Equal(1.3f, material.dynamicMaterial.GetFloat("_Bright"), 3);
		button.SendMessage("OnHover", false);
		EngineHost.Run(0.3f);
		Assert.Equal(1f, material.dynamicMaterial.GetFloat("_Bright"), 3);
	}

	[Fact]
	public void CountDownTimerShowsTimeLeftInEachFormAndReportsTheEndOnce()
	{
		using var scene = new Scene();
		var timer = Make<CountDownTimer>();
		int finished = 0;
		timer.onFinished = () => finished++;
		timer.showMinSec = true;
		timer.MyTimer = 65f;
		EngineHost.Run(0.5f);
		// 65 seconds less the 0.5 that ran leaves 64.5, shown as 1:04, so the seconds are cut
		// rather than rounded.
		Assert.Equal("1:04", timer.NguiTimeLabel.text);
		timer.showMinSec = false;
		timer.showHMS = true;
		timer.MyTimer = 3725.5f;
		EngineHost.Step();
		// 3725.5 seconds is 1 hour, 2 minutes and 5.5 seconds, shown padded as 01:02:05.
		Assert.Equal("01:02:05", timer.NguiTimeLabel.text);
		timer.showHMS = false;
		timer.MyTimer = 2.5f * 86400;
		EngineHost.Step();
		// With both formats off and over a day left, the label shows the day count, 2 for 2.5
		// days, followed by countdown_day2.
		Assert.Equal("2 countdown_day2", timer.NguiTimeLabel.text);
		timer.MyTimer = 0.5f;
		EngineHost.Run(1f);
		// Half a second is left and a full second is run: onFinished fires once and start turns
		// false.
		Assert.Equal((1, false), (finished, timer.start));
	}

	[Fact]
	public void CursorAndMobileOnlyObjectsFollowThePlatform()
	{
		using var scene = new Scene();
		try
		{
			Make<CustomCursor>();
			EngineHost.Step();
			Assert.False(Cursor.visible);
			Cursor.visible = true;
			// The finally puts back only the cursor, so both IsMobile objects below are also made
			// while the platform is Android.
			Application.platform = RuntimePlatform.Android;
			Make<CustomCursor>();
			EngineHost.Step();
			Assert.True(Cursor.visible);
		}
		finally { Cursor.visible = true; }
		var hidden = Make<IsMobile>();
		Assert.False(hidden.gameObject.activeSelf);
		var shown = new GameObject("shown");
		shown.SetActive(false);
		shown.AddComponent<IsMobile>().enabled = true;
		shown.SetActive(true);
		Assert.True(shown.activeSelf);
	}

	[Fact]
	public void MaterialSwapOnHoverPushesShininessToBothSprites()
	{
		using var scene = new Scene();
		var swap = Make<ChangeMaterialOnClick>();
		var materials = new[] { swap.target, swap.target2 }.Select(s => (s.drawCall = new UIDrawCall { dynamicMaterial = new Material() }).dynamicMaterial).ToArray();
		EngineHost.Step();
		swap.Out();
		Assert.Equal(new[] { swap.materialNormal, swap.materialNormal }, new[] { swap.target.atlas, swap.target2.atlas });
		swap.Hov();
		// Shininess is set after Hov and reaches both materials by the next frame.
		swap.shininess = 1.2f;
		EngineHost.Step();
		Assert.Equal(new[] { swap.materialHov, swap.materialHov }, new[] { swap.target.atlas, swap.target2.atlas });
		Assert.All(materials, m => Assert.Equal(1.2f, m.GetFloat("_Bright")));
	}

	[Fact]
	public void PresentationPartsTypeGlowPunchAndDig()
	{
		using var scene = new Scene();
		var text = new GameObject("TutorialText");
		text.AddComponent<UILabel>();
		text.AddComponent<UIDragScrollView>();
		var typer = Make<ControllTypewriteEffect>(text);
		text.GetComponent<UIDragScrollView>().scrollView = Make<UIScrollView>();
		typer.scrollBar.value = 1f;
		typer.SetText("Dig the marked tile");
		EngineHost.Step();
		Assert.Equal("", text.GetComponent<UILabel>().text);
		typer.SkipAnimation();
		EngineHost.Step();
		Assert.Equal(("Dig the marked tile", 0f), (text.GetComponent<UILabel>().text, typer.scrollBar.value));
		// Skipping shows the whole text, sets the scroll bar to 0 and removes the
		// TypewriterEffect.
		Assert.Null(text.GetComponent<TypewriterEffect>());

		var glow = Make<TopProgressGlow>();
		glow.slider.value = 0.5f;
		EngineHost.Step();
		glow.slider.value = 0.97f;
		EngineHost.Step();
		Assert.Equal(46f, glow.transform.localPosition.x);

		var punch = Make<DiamondAddAnimation>();
		punch.PlayAnimation();
		punch.PlayAnimation();
		// A second PlayAnimation before EndTweenAnimation emits nothing; after EndTweenAnimation
		// the next play emits again.
		Assert.Equal(1, punch.particleAnim.EmitCount);
		punch.EndTweenAnimation();
		punch.PlayAnimation();
		Assert.Equal(2, punch.particleAnim.EmitCount);

		var digger = Make<AnimationDigger>();
		digger.sr.loop = false;
		// With the sprite set not to loop, 0.9 seconds bring one emission and one more second
		// brings a second one.
		EngineHost.Run(0.9f);
		Assert.Equal(1, digger.pr.EmitCount);
		EngineHost.Run(1f);
		Assert.Equal(2, digger.pr.EmitCount);
	}

	[Fact]
	public void SpinWheelTurnsOnReleaseAndWindowsShowAgainAfterAHide()
	{
		using var scene = new Scene();
		var wheel = Make<TestSpinWheel>();
		// Each release turns the wheel five full turns on to 37 degrees, counted frame by frame.
		foreach (float turns in new[] { 1837f, 1800f })
		{
			EngineHost.SetMouse(Vector3.zero, down: true);
			EngineHost.Step();
			EngineHost.SetMouse(Vector3.zero, up: true);
			EngineHost.Step();
			Assert.True(wheel.spinning);
			float turned = 0f;
			for (int i = 0; i < 156; i++)
			{
				float z = wheel.transform.localEulerAngles.z;
				EngineHost.Step();
				// Wraps each frame's change of angle into the range -180 to 180 before adding it;
				// for example, 350 to 10 counts as (10 - 350 + 540) % 360 - 180 = 20.
				turned += (wheel.transform.localEulerAngles.z - z + 540f) % 360f - 180f;
			}
			Assert.False(wheel.spinning);
			Assert.Equal(37f, wheel.transform.localEulerAngles.z, 2);
			// From 0, the first spin covers 5 × 360 + 37 = 1837 degrees; from 37, the second
			// covers 1800.
			Assert.Equal(turns, turned, 0);
		}

		var window = Make<UIShowHideWindows>();
		var seen = window.gameObject.AddComponent<Recorder>();
		iTweenEvent.GetEvent(window.gameObject, "Show").oncomplete = "Shown";
		iTweenEvent.GetEvent(window.gameObject, "Show2").oncomplete = "Shown2";
		iTweenEvent.GetEvent(window.gameObject, "Hide").oncomplete = "CallbackComplateHide";
		window.Show();
		window.Hide();
		Assert.False(window.gameObject.activeSelf);
		window.Show();
		Assert.True(window.gameObject.activeSelf);
		// Show and Show2 are each recorded once, so the second Show, after the hide, must bring
		// the window back without resending them.
		Assert.Equal(new[] { "Show", "Show2" }, seen.Got);
	}

	[Fact]
	public void ShadowAndTestPartsShowRotateAndScroll()
	{
		using var scene = new Scene();
		var shadow = Make<ShadowOnOff>();
		shadow.shadows = Enumerable.Range(0, 4).Select(i => { var g = new GameObject("shadow" + i); g.SetActive(false); return g; }).ToArray();
		shadow.Visible(2);
		// Visible(2) leaves only the shadow at index 2 active.
		Assert.Equal(new[] { false, false, true, false }, shadow.shadows.Select(g => g.activeSelf));
		Make<TestDrawShadow>();
		EngineHost.Step();
		// TestDrawShadow logs the eight compass directions clockwise from North.
		Assert.Equal(new[] { "North", "NorthEast", "East", "SouthEast", "South", "SouthWest", "West", "NorthWest" }, scene.Logs);

		var rotate = Make<TestRotate>();
		rotate.angle = 90f;
		rotate.Pivot = new Vector3(1f, 0f, 0f);
		EngineHost.Step();
		EngineHost.Step();
		// A point at the origin, turned 90 degrees about pivot (1, 0), goes from (-1, 0) relative
		// to the pivot to (0, -1), landing at (1, -1), where the rounded sprite position must end.
		Assert.Equal((1f, -1f), (Mathf.Round(rotate.sprite.transform.position.x), Mathf.Round(rotate.sprite.transform.position.y)));
		Assert.Equal(90f, rotate.sprite.transform.eulerAngles.z, 2);

		var scroll = Make<TestScroll>();
		var scroll1 = Make<TestScroll1>();
		EngineHost.Step();
		scroll.Play();
		scroll1.UpdateProgressBarLevel();
		EngineHost.Run(0.5f);
		Assert.Equal(-172f, scroll.uiSV.transform.localPosition.y, 2);
		// Half a second of scrolling moves both views to y -172 and sets the level progress to
		// 172.
		Assert.Equal(172f, scroll1.visibleProgressBarLevel, 2);
		Assert.Equal(-172f, scroll1.uiSV.transform.localPosition.y, 2);
	}

	[Fact]
	public void TurnPanelAndBonusButtonsPlayTheirTweensAndClips()
	{
		using var scene = new Scene();
		var go = new GameObject("panelTurn");
		go.SetActive(false);
		// Made inactive, the panel wakes only when go is activated below.
		var panel = Make<UITurnPanel>(go);
		panel.playTween.ifDisabledOnPlay = UIPlayTween.EnableCondition.EnableThenPlay;
		panel.playTween.tweenTarget = new GameObject("labels");
		panel.playTween.tweenTarget.SetActive(false);
		panel.cDTAddTurn.MyTimer = 30f;
		go.SetActive(true);
		Assert.True(panel.enabledIsShow);
		// EnableThenPlay switches the inactive tween target on when the panel shows.
		Assert.True(panel.playTween.tweenTarget.activeSelf);
		panel.bgPanel.height = 20;
		panel.twH.from = 20;
		panel.ChangeTweenData();
		// With bgPanel's height equal to twH.from, ChangeTweenData leaves the name label's delay
		// at 0 and the panel counts as shown.
		Assert.Equal((0f, true), (panel.twALabelName.delay, panel.IsShowPanel));
		panel.HideLabels();
		// HideLabels makes the value label fully transparent, with its tween delayed by 0.2
		// seconds.
		Assert.Equal((0f, 0.2f), (panel.twALabelValue.GetComponent<UILabel>().alpha, panel.twALabelValue.delay));

		var day = Make<UIButtonDayBonus>(new GameObject("buttonDayBonus", typeof(Animation)));
		(day.clipNameLoop, day.clipNameHide) = ("loop", "hide");
		day.ChangeAndPlay();
		day.Hide();
		day.ChangeAndPlay();
		// The second ChangeAndPlay, made after Hide, plays nothing more.
		Assert.Equal(new[] { "loop", "hide" }, day.GetComponent<Animation>().Played);
		day.EndAnimationHide();
		Assert.False(day.gameObject.activeSelf);
		var bonus = Make<UIButtonNewUserBonus>(new GameObject("buttonNewUserBonus", typeof(Animation)));
		(bonus.clipNameLoop, bonus.clipNameHide, bonus.clipNameShow) = ("loop", "hide", "show");
		bonus.Show();
		bonus.Hide();
		bonus.EndAnimationHide();
		// Show plays show, not loop, and the loop clip is never recorded.
		Assert.Equal(new[] { "show", "hide" }, bonus.GetComponent<Animation>().Played);
		Assert.False(bonus.gameObject.activeSelf);
	}
}
