/*
 * On enable, requests the player's relics. When the response arrives, each relic item in the grid
 * is marked found or not found, depending on whether its id is in the returned list.
 */
using UnityEngine;
using System.Linq;

public class RelictController : MonoBehaviour {
	
	public UIGrid grid;
	public PlayerStat stat;
	private string userId;

	private void OnEnable()
	{
		userId = FindObjectOfType<UserId>().userId;
		SocketScript.Instance.GetRelics(userId);
		SocketScript.Instance.OnResponseRelics = delegate (System.Collections.Generic.List<string> list) 
		{
			foreach(var item in grid.GetChildList().Select(x => x.GetComponent<UIRelictItem>()))
			{
				item.isNotFinded = !(item.isFinded = list.Contains(item.id.ToString()));
			}
		};
	}
	
	private void Update()
	{
	}
}
