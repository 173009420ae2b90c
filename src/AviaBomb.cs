/*
 * Counts down a fall timer, then explodes once. The explosion plays an animation, updates the
 * stored map, decrements the avia bomb count and returns the object to the cache. SetTileInfo must
 * be called first to set the target chunk, tile and layer. OnEnable resets the timer and the flag,
 * so a cached instance can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class AviaBomb : MonoBehaviour
{	
	private int idTile;
	private int zPos;
	private InfiniteWorld.Point idChank;
	private CacheGOManager cacheScript;
	private bool explode;
	private List<object> tilesList = new List<object>();
	
	private float fallingTimeDefault = 5;
	private float fallingTime = 5;

	void Start() 
	{
	    FindObjectOfType<SoundManager>().OnAviaBombFall();
		GameObject cacheManager = GameObject.FindGameObjectWithTag("CacheManager");
        if(cacheManager != null)
		{
			cacheScript = cacheManager.GetComponent<CacheGOManager>();
        }

	}

    private void Update()
    {
		if(fallingTime > 0)
		{
			fallingTime -= Time.deltaTime;		
		}
		else if(!explode)
		{
			ExplodeAviaBomb();
			return;
		}
    }

    private void OnEnable()
    {
		// Restores the 5-second fall and clears explode each time the object is reactivated.
		fallingTime = fallingTimeDefault;
		explode = false;	
    }


    public void ExplodeAviaBomb()
    {
        explode = true;
		ManagerObjectInMap.Instance.AddExplodeAnimation(new Vector2(transform.position.x, transform.position.y), 2);
        // At the top layer, the whole tile is destroyed. Below it, the list from the four-argument
        // SetTileInfo is passed to UpdateMapAt. With an empty list, neither happens.
        if (zPos == InfiniteWorld.StaticData.LayersInATile)
		{
			SocketScript.Instance.sampleInfiniteWorldGame.TempMapStorage.DestroyTileOnMap(idChank, idTile, zPos);



			if(GUIManager.testVersion)
			{
				 Debug.Log("DestroyTileOnMap: "+ idChank.ToString() +"-"+ idTile);
			}
		}		
		else if(tilesList.Count > 0)
		{	
			SocketScript.Instance.sampleInfiniteWorldGame.TempMapStorage.UpdateMapAt(idChank, tilesList);
		}
		
		BombManager consumable = Singleton<GUIManager>.Instance.GetConsumableManager();
		if(consumable != null){
			consumable.countAviaBomb --;	
			if(GUIManager.testVersion)
			{
				 Debug.Log("countAviaBomb: "+ consumable.countAviaBomb);
			}
		}
		// Without a cache manager, the object stays active. explode remains true, so Update never
		// triggers a second explosion.
		if(cacheScript != null)
		{
			cacheScript.AddObjectToCache(gameObject);
		}
    }
	
	public void SetTileInfo(InfiniteWorld.Point chank, int tile, int pos)
	{
		idChank = chank;
		idTile = tile;
		zPos = pos;
	}
		
    public void SetTileInfo(InfiniteWorld.Point chank, int tile, int pos, List<object> tileList)
    {
        idChank = chank;
        idTile = tile;
        zPos = pos;
        tilesList = tileList;
    }	
}
