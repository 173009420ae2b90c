/*
 * Shows leaderboard pages with four period grids (day, week, month, all time). Start installs the
 * socket rating callback. That callback picks a grid from the response type, rebuilds its rows for
 * entries of the active social network, and then asks VK or Facebook for names and avatars. The
 * profile callbacks match each reply to a row through the shared uid dictionary. Tab and page
 * buttons change typeIndex, isByFriends and CurrentIndex and then request the rating again, while
 * ShowMyPossition trims the shown grid down to the logged-in player's row.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using Facebook.Unity;
public class TopController : MonoBehaviour {
	
	public UILabel Label;
	public UILabel Header;
	public GameObject buttonNextPage;
	public GameObject buttonPrevPage;
	public GameObject RowInstance;
	public UIGrid dayGrid;
	public UIGrid weekGrid;
	public UIGrid monthGrid;
	public UIGrid allTimeGrid;
	public UIScrollStore dayScroll;
	public UIScrollStore weekScroll;
	public UIScrollStore monthScroll;
	public UIScrollStore allTimeScroll;
	public GameObject dayTabButton;
	public GameObject weekTabButton;
	public GameObject monthTabButton;
	public GameObject allTimeTabButton;
	public string[] Texts;
	public string[] HeaderTexts;

	/// <summary>
	/// Selects which entries of Texts and HeaderTexts Update draws, and is sent to GetRating as
	/// CurrentIndex + 1.
	/// </summary>
	public int CurrentIndex;
	public bool isByFriends;
	public bool isMyStatistic;

	UIGrid oldParent;
	UIGrid current;

	List<string> uidsVK;
	List<string> uidsFB;

	/// <summary>
	/// Maps uid to row for the latest rating response only; it is cleared at each response, so
	/// profile replies that arrive late update only rows whose uid is still present.
	/// </summary>
	readonly Dictionary<string, RationgRow> curretRows = new Dictionary<string, RationgRow> ();

	/// <summary>
	/// Stays -1 until a period tab or a page change sets it; values 1 to 4 mean all time, month,
	/// week and day, matching the grid choice in the rating callback.
	/// </summary>
	int typeIndex = -1;

	/// <summary>
	/// Reply to users.get: on error it only logs; otherwise each user whose id is a key in
	/// curretRows gets the name "first last" and the photo_50 avatar, and other users are skipped.
	/// </summary>
	public void OnGetProfilesVK(VKRequest r)
	{
		if (r.error != null) {
			Debug.LogWarning ("OnGetProfileFriends: " + r.error.error_msg);
		} else {
			var responseDict =  MiniJSON.Json.Deserialize(r.response) as Dictionary<string, object>;
			var objects = (List<object>)(responseDict ["response"]);
			
			if (GUIManager.testVersion)
				Debug.Log (responseDict ["response"]);
			
			foreach (var item in objects) 
			{
				var user = (IDictionary)item;
				string imageUrl = user ["photo_50"].ToString ();
				
				if (curretRows.ContainsKey (user ["id"].ToString ())) 
				{
					curretRows [user ["id"].ToString ()].Name.text = string.Format ("{0} {1}", user ["first_name"], user ["last_name"]);
					curretRows [user ["id"].ToString ()].SetImageAvatar (imageUrl);
				}
			}
		}
	}

	void Start()
	{
		Singleton<SocketScript>.Instance.OnResponseRating = (type, user, raiting) => 
		{
			curretRows.Clear();

			if (GUIManager.testVersion)
				Debug.Log ("OnResponseRating type -> " + type);


			// Parts are split on '-' with empty parts dropped, and the second part picks the grid,
			// e.g. "x-3" gives weekGrid; any other value returns after curretRows was already
			// cleared.
			string[] typeParts = type.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

			//select actual grid
			if (typeParts[1] == "1") current = allTimeGrid;
			else if (typeParts[1] == "2") current = monthGrid;
			else if (typeParts[1] == "3") current = weekGrid;
			else if (typeParts[1] == "4") current = dayGrid;
			else return;


			//delete child of grid

			current.GetChildList().ForEach(x => { Destroy(x.gameObject);});
			current.GetChildList().Clear();
			
			if (GUIManager.testVersion)
				Debug.Log ("OnResponseRating raiting -> " + raiting.ToString());

			//set rafing in grid
			uidsVK = new List<string>();
			uidsFB = new List<string>();
		

			// VK (1) is the default, and Facebook (2) is used only when VK is not initted and FB
			// is logged in. Entries of another socialtype are skipped, so index counts only kept
			// rows and becomes their rank: socialtype 2,1,1 under VK gives ranks 1 and 2.
			long ratingSocialType = 1;
			int index = 0;
			
			if (VKRequests.Initted)
				ratingSocialType = 1;
			else if (FB.IsInitialized && FB.IsLoggedIn)
				ratingSocialType = 2;
			
			for (int i = 0; i < raiting.Count; i++) 
			{
				var item = (Dictionary<string, object>)raiting [i];
				var socialType = (long)item ["socialtype"];
				if (socialType != ratingSocialType)
					continue;
				index++;
				var row = AddChild (current, RowInstance);
			
				row.udid = (string)item ["uid"];
				row.Name.text = string.Empty;
				row.Number.text = index.ToString ();
				row.Ration.text = ((long)item ["points"]).ToString();
				row.typeSocial = socialType;
				
				if (socialType == 1)
					uidsVK.Add(row.udid);
				else if (socialType == 2)
					uidsFB.Add(row.udid);
				
				if (GUIManager.testVersion)
					Debug.Log ("uid: " + row.udid);
				// Dictionary.Add throws if one response holds the same uid twice.
				curretRows.Add (row.udid, row);
			}

			if(uidsVK.Count > 0)
			{
				string strUids = string.Join(",", uidsVK.ToArray());
				var vkr = new VKRequest
				{
					url = "users.get?user_ids=" + strUids + "&fields=photo_50",
					CallBackFunction = OnGetProfilesVK
				};

				VkApi.VkApiInstance.Call(vkr);

			}

			if(uidsFB.Count > 0)
			{
				string strUids = string.Join(",", uidsFB.ToArray());
				
				if (GUIManager.testVersion)
					Debug.Log("strUids: " + strUids);
				
				// Names and pictures come from two separate Graph calls with separate callbacks,
				// and neither relies on the other arriving first.
				FB.API(
					"/?ids=" + strUids + "&fields=name",
					HttpMethod.GET,
					OnGetProfilesFacebook
					);
				
				FB.API(
					"/picture?ids=" + strUids + "&type=small&redirect=false",
					HttpMethod.GET,
					OnGetProfilesPictureFacebook);
			}
			
			// The scroll store gets the kept row count and page 1 before Init, so paging starts
			// over for each response.
			current.enabled = true;
			current.GetComponentInParent<UIScrollStore>().countItem = index;
			current.GetComponentInParent<UIScrollStore>().currentPage = 1;
			
			current.GetComponentInParent<UIScrollStore>().posEnd = Vector3.zero;
			current.GetComponentInParent<UIScrollStore>().Init ();
			
			isMyStatistic = false;
			
			if (GUIManager.testVersion)
				Debug.Log ("OnResponseRating end method");
		};

		// With no texts the component disables itself, so Update never indexes empty arrays; the
		// rating callback is installed either way.
		if (Texts.Length == 0 || HeaderTexts.Length == 0)
			enabled = false;
		else { 
			buttonPrevPage.SetActive (false);
			CurrentIndex = 0; 
		}
	}

	/// <summary>
	/// Clones the row template under the grid, activates it at unit scale and returns its
	/// RationgRow component.
	/// </summary>
	RationgRow AddChild(UIGrid parent, GameObject instance)
	{
		GameObject go = Instantiate (instance);
		go.transform.SetParent (parent.transform);
		go.SetActive (true);
		go.transform.localScale = Vector3.one;
		return go.GetComponent<RationgRow>();
	}

	void Update () {
		Label.text = Localization.Get (Texts[CurrentIndex]);
		Header.text = Localization.Get (HeaderTexts[CurrentIndex]);
	}
	
	public void TabChanged(GameObject obj, bool click)
	{
		if (GUIManager.testVersion)
			Debug.Log ("TabChanged -> " + obj.name + " -> " + click);
		
		if (click)
		{
			
			// Kept so that a click which repeats the current tab and friends mode does not send a
			// new request.
			int previousTypeIndex = typeIndex;
			bool previousIsByFriends = isByFriends;
			
			
			if (obj.name == "DaysButton") typeIndex = 4;
			else if (obj.name == "WeekButton") typeIndex = 3;
			else if (obj.name == "MonthButton") typeIndex = 2;
			else if (obj.name == "AllTimeButton") typeIndex = 1;
			else if (obj.name == "FriendsTabButton") {
				isByFriends = true;
			}
			
			
			else if (obj.name == "WorldTabButton") {
				isByFriends = false;
			}
			
			// Unknown button names change nothing and also return here.
			if (previousTypeIndex == typeIndex && previousIsByFriends == isByFriends)
				return;
			
			UpdateRationg();
		}
	}
	
	void UpdateRationg()
	{
		Singleton<SocketScript>.Instance.GetRating (CurrentIndex + 1, typeIndex, isByFriends);
	}
	
	public void OnNextButton()
	{
		CurrentIndex++;
		// Next hides itself at the last text index; with three Texts, it hides when CurrentIndex
		// reaches 2.
		if (CurrentIndex >= Texts.Length - 1) {
			buttonNextPage.SetActive (false);
		}

		buttonPrevPage.SetActive (true);
		
		// On page 1 only the all-time tab stays visible, so typeIndex and its toggle are forced to
		// all time.
		dayTabButton.SetActive (CurrentIndex == 1 ? false : true);
		weekTabButton.SetActive (CurrentIndex == 1 ? false : true);
		monthTabButton.SetActive (CurrentIndex == 1 ? false : true);


		if (CurrentIndex == 1) {

			typeIndex = 1;
			allTimeTabButton.GetComponent<UIToggle> ().value = true;
		}
		
		UpdateRationg();
	}
	
	public void OnPrevButton()
	{
		CurrentIndex--;
		// Prev hides itself at index 0; Next is always shown again after a step back.
		if (CurrentIndex == 0) {
			buttonPrevPage.SetActive (false);
		}

		buttonNextPage.SetActive (true);
		
		dayTabButton.SetActive (CurrentIndex == 1 ? false : true);
		weekTabButton.SetActive (CurrentIndex == 1 ? false : true);
		monthTabButton.SetActive (CurrentIndex == 1 ? false : true);
		
		if (CurrentIndex == 1) {
			typeIndex = 1;
			allTimeTabButton.GetComponent<UIToggle> ().value = true;
		}
		
		UpdateRationg();
	}

	/// <summary>
	/// Runs after the end of the frame, when objects passed to Destroy in ShowMyPossition are gone,
	/// and then sets the store to a single item on a single page.
	/// </summary>
	private IEnumerator UpdatePages()
	{
		yield return new WaitForEndOfFrame ();

		current.GetComponentInParent<UIScrollStore> ().countItem = 1;
		current.GetComponentInParent<UIScrollStore> ().currentPage = 1;
		current.GetComponentInParent<UIScrollStore> ().countPage = 1;
		current.GetComponentInParent<UIScrollStore>().CheckShowHideButton();

		yield return null;
	}
	
	public void ShowMyPossition()
	{
		isMyStatistic = true;

		string loginedId = string.Empty;

		if(FB.IsInitialized && FB.IsLoggedIn)
		{
			// The id is read from the PlayerPrefs key of the same network that the rating callback
			// chooses.
			loginedId = PlayerPrefs.GetString("fb_user");
		}
		else
		{
			loginedId = PlayerPrefs.GetString("vk_user");
		}
		
		// Every row except the player's is destroyed; if the player has no row, the grid ends up
		// empty.
		current.GetChildList ()
			.Where(x => x.GetComponent<RationgRow>().udid != loginedId)
			.ForEach(x => { Destroy(x.gameObject);});
		
		// PrevPage lowers currentPage, so the steps back to the first page are counted from the page shown.
		for(int i = current.GetComponentInParent<UIScrollStore>().currentPage; i > 1; i--)
		{
			current.GetComponentInParent<UIScrollStore>().PrevPage();
		}

		StartCoroutine (UpdatePages ());
		
		current.enabled = true;
	}
	
	/// <summary>
	/// For each profile it scans the fields: a key containing "id" gives the uid, otherwise a key
	/// containing "name" gives the name; rows missing from curretRows are skipped.
	/// </summary>
	void OnGetProfilesFacebook(IGraphResult result)
	{
		if (GUIManager.testVersion)
			Debug.Log("result: " + result.ToString ());
		if (result.ResultDictionary != null)
		{
			
			foreach(var profile in result.ResultDictionary)
			{
				string fbUserId = null;
				string userName = string.Empty;
				
				foreach(var item in (Dictionary<string, object>)profile.Value)
				{
					
					if(item.Key.Contains ("id"))
						fbUserId = item.Value.ToString ();
					else if(item.Key.Contains ("name"))
						userName = item.Value.ToString ();
					
				}
				
				if(fbUserId != null && curretRows.ContainsKey (fbUserId))
				{
					curretRows [fbUserId].Name.text = userName;
				}
			}
			
		}
	}
	
	void OnGetProfilesPictureFacebook(IGraphResult result)
	{
		// The raw JSON is keyed by uid, and data.url holds the picture URL because the request
		// used redirect=false.
		if (result.RawResult != null)
		{
			var photoInfoDictionarys = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			
			foreach(string key in photoInfoDictionarys.Keys)
			{		
				var photo = photoInfoDictionarys[key] as Dictionary<string, object>;
				var data = photo["data"] as Dictionary<string, object>;
				string url = (string)data["url"];
				
				if(curretRows.ContainsKey (key))
				{
					curretRows [key].SetImageAvatar(url);
				}
			}
		}
	}
}
