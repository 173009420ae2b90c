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
		public void OnProfiles(string json) { Got.Add(json); }
	}

	// Records the iTween event callbacks a window's tweens send.
	public class Recorder : MonoBehaviour
	{
		public readonly List<string> Got = new List<string>();
		void Shown() { Got.Add("Show"); }
		void Shown2() { Got.Add("Show2"); }
	}

	static T Make<T>(GameObject go = null) where T : Component
	{
		go = go ?? new GameObject(typeof(T).Name);
		var c = go.GetComponent<T>() ?? go.AddComponent<T>();
		EngineHost.FillPlaceholders(go);
		return c;
	}

	static List<string> Logs()
	{
		var logs = new List<string>();
		EngineHost.LogOutput = logs.Add;
		return logs;
	}

	[Fact]
	public void VKApiWrappersSendTheirMethodAndTheAnswerReachesTheCallback()
	{
		EngineHost.Reset();
		var receiver = Make<VKReceiver>();
		Make<VKRequests>();
		EngineHost.Step();
		VKUsers.GetProfiles("1,2", UsrFields.sex | UsrFields.photo_50, NameCase.gen, receiver.OnProfiles);
		VKWall.Post(7, "hi", receiver.OnProfiles);
		string members = null;
		VKGroups.IsMember("5", "7", "", 0, s => members = s);
		Assert.Equal("VKApi(getProfiles, uids:1,2;fields:sex,photo_50;name_case:gen, OnProfiles)", EngineHost.ExternalCalls[0]);
		Assert.Equal("VKApi(wall.post, owner_id:7;message:hi, OnProfiles)", EngineHost.ExternalCalls[1]);
		Assert.StartsWith("VKApi(groups.isMember, group_id:5;user_id:7;user_ids:;extended:0, VKCallback", EngineHost.ExternalCalls[2]);
		JSCore.Response("OnProfiles", "[{\"id\":1}]");
		JSCore.Response(EngineHost.ExternalCalls[2].Split(", ").Last().TrimEnd(')'), "1");
		Assert.Equal(new[] { "[{\"id\":1}]" }, receiver.Got);
		Assert.Equal("1", members);
		try
		{
			JSCore.Response("OnVKInit", "");
			Assert.True(VKRequests.Initted);
		}
		finally { VKRequests.Initted = false; }
	}

	[Fact]
	public void NativeVKBridgeCallsThePluginAndRaisesEventsFromItsAnswers()
	{
		EngineHost.Reset();
		AndroidJavaObject.Calls.Clear();
		Assert.True(SocialManager.sharedInstance.InitSocialByIndex(SocialIndex.VKontakte));
		var vk = SocialManager.sharedInstance.GetSocialByIndex(SocialIndex.VKontakte);
		EngineHost.Step();
		string login = null;
		SocialUser user = null;
		List<SocialUser> friends = null;
		vk.OnLogin += (id, token) => login = id + "/" + token;
		vk.OnGetUserData += u => user = u;
		vk.OnGetFriends += f => friends = f;
		vk.Init();
		vk.Login();
		var listener = GameObject.Find("VKListener");
		listener.SendMessage("LoginCallback", "{\"userID\":\"77\",\"access_token\":\"tok\"}");
		vk.GetUserData();
		listener.SendMessage("GetUserDataCallback", "{\"id\":77,\"first_name\":\"Ivan\",\"country\":\"RU\",\"photo_200\":\"p.png\",\"sex\":2,\"bdate\":\"2000-01-01\"}");
		vk.GetFriends();
		listener.SendMessage("GetFriendsCallback", "[{\"id\":5,\"first_name\":\"Olga\",\"sex\":1},{\"id\":6,\"first_name\":\"Oleg\"}]");
		vk.InviteAllFriends();
		SocialManager.sharedInstance.postAllToWall("I dug 100 blocks");
		Assert.Equal("77/tok", login);
		Assert.True(vk.IsLoggedIn);
		Assert.Equal(("77", "Ivan", "RU", true, System.DateTime.Now.Year - 2000), (user.ID, user.Name, user.Country, user.Male, user.Age));
		Assert.Equal(new[] { "Olga", "Oleg" }, friends.Select(f => f.Name));
		Assert.False(friends[0].Male);
		const string java = "com.VKPlugin.SocialVKPlugin.SocialVKWrapper.";
		Assert.Equal(new[] { "Init(YOUR_VK_APP_ID)", "Login()", "GetUserData()", "GetFriends()", "InviteAllFriends()", "PostTextToWall(I dug 100 blocks)" }.Select(c => java + c), AndroidJavaObject.Calls);
	}

	[Fact]
	public void TileGridBuildsNamedTileObjectsAndTheMapFadesTheRingAroundTheLowCell()
	{
		EngineHost.Reset();
		var game = Make<TileEngine.Game1>();
		game.tile = EngineHost.NewPrefab("tile");
		game.tile.AddComponent<tk2dSprite>();
		EngineHost.Step();
		var tiles = Object.FindObjectsOfType<tk2dSprite>().Where(s => s.gameObject != game.tile).ToList();
		Assert.Equal(6 * 11, tiles.Count);
		Assert.Contains(tiles, s => s.name == "4-4-32" && s.transform.position == new Vector3(6f, 6f, 0f));
		Assert.Contains(tiles, s => s.name == "10-5-64");
		var corner = tiles.Single(s => s.transform.position == new Vector3(1.5f, 1.5f, 0f));
		Assert.Equal(("-3 -3", 0.1f), (corner.name, corner.color.a));
		var near = tiles.Single(s => s.transform.position == new Vector3(4.5f, 4.5f, 0f));
		Assert.Equal(("-1 -1", 1f), (near.name, near.color.a));
	}

	[Fact]
	public void MapGeneratorFillsAChunkWithFirstLayerTilesAndItsDebugBoxCoversIt()
	{
		EngineHost.Reset();
		var map = new MapGenerator(10, 10, StaticData.TileSize).CreateMap(new Point(1, -2));
		Assert.Equal(100, map.Tiles.Length);
		Assert.All(map.Tiles.Cast<Tile>(), t => Assert.InRange((int)t.Type, (int)Tile.TileType.L1_T1, (int)Tile.TileType.L1_T4));
		Assert.Equal("Chank_1_-2", map.objView.name);
		var box = map.objView.GetComponentInChildren<DebugDrawMap>();
		Assert.Equal(new Point(1, -2), box.point);
		box.SendMessage("OnDrawGizmos");
		Assert.Equal(new Vector3(22.5f, -22.5f, 0f), box.centerDraw);
	}

	[Fact]
	public void EditorToolsGenerateAMenuChunkAndStepATileObjectThroughItsStates()
	{
		EngineHost.Reset();
		var menu = Make<ChankMenu>();
		menu.collectionData.spriteCollection = Make<tk2dSpriteCollectionData>();
		EngineHost.Step();
		menu.GenerateChank(3, 2);
		Assert.Equal("TileLayer", menu.batcherTile.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(new[] { "0_0", "0_1", "1_0", "1_1", "2_0", "2_1" }, menu.batcherTile.batchedSprites.Select(s => s.name));
		Assert.Equal(new Vector3(3f, 1.5f, 0f), menu.batcherTile.batchedSprites[5].position);
		var names = menu.collectionData.spriteCollection.spriteNames;
		int firstLayer = menu.batcherTile.batchedSprites.Count(s => names[s.spriteId].StartsWith("l1_"));
		Assert.Equal(firstLayer, menu.batcherTileObject.batchedSprites.Length);
		Assert.All(menu.batcherTileObject.batchedSprites, s => Assert.Contains(names[s.spriteId], new[] { "bush", "stone_1", "stump_1", "tree" }));

		var obj = Make<EditorObjectOnTile>(Make<tk2dSprite>().gameObject);
		obj.idSpriteSate = new List<int> { 5, 6, 7 };
		EngineHost.Step();
		obj.Dig();
		obj.Dig();
		Assert.Equal(7, obj._tk2dSprite.spriteId);
		obj.Dig();
		EngineHost.Step();
		Assert.True(obj == null);
	}
}
