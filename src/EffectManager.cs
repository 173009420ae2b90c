/*
 * Spawns effect prefabs loaded from Prefabs/Effects in Resources for digging in the world and in
 * mines. Switches on tile type or object type choose which prefab, if any, appears at a given
 * position. Destroy effects add the generic DestroyEffect, either alone or attached to a
 * type-specific dig effect. The mine variants snap an effect onto a tile and return it.
 * NotEnoughDiamontPlay pulses an Animator bool for one frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InfiniteWorld;

public class EffectManager : Singleton<EffectManager> {
	public Animator NotEnoughDiamontAnimator;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Sets the bool for a single frame, then clears it, so an Animator transition that depends on
	/// it fires once, like a trigger.
	/// </summary>
	public IEnumerator TriggedAnimation(Animator animator, string paramName)
	{
		animator.SetBool(paramName, true);
		yield return null;
		animator.SetBool(paramName, false);
	}

	public void NotEnoughDiamontPlay()
	{
		StartCoroutine(TriggedAnimation(NotEnoughDiamontAnimator, "play"));
	}
	/// <summary>
	/// L1 and L2 types get their dig effect plus DestroyEffect, and L3 and L4 get DestroyEffect
	/// alone; L0_LAVA and any unlisted type spawn nothing.
	/// </summary>
	public void AddEffectDestroy(Tile.TileType tileType, Vector2 position)
	{
		switch (tileType)
		{
		case Tile.TileType.L0_LAVA: break;
		case Tile.TileType.L1_T1: InstanceEffectDestroy("DigEffectL1", position);
			break;
		case Tile.TileType.L1_T2: InstanceEffectDestroy("DigEffectL1", position);
			break;
		case Tile.TileType.L1_T3: InstanceEffectDestroy("DigEffectL1", position);
			break;
		case Tile.TileType.L1_T4: InstanceEffectDestroy("DigEffectL1_T4", position);
			break;
		case Tile.TileType.L2_T1: InstanceEffectDestroy("DigEffectL2", position);
			break;
		case Tile.TileType.L2_T2: InstanceEffectDestroy("DigEffectL2_T2", position);
			break;
		case Tile.TileType.L2_T3: InstanceEffectDestroy("DigEffectL2", position);
			break;
		case Tile.TileType.L3_T1: InstanceEffectDestroyEmptyHit(position);
			break;
		case Tile.TileType.L3_T2: InstanceEffectDestroyEmptyHit(position);
			break;
		case Tile.TileType.L3_T3: InstanceEffectDestroyEmptyHit(position);
			break;
		case Tile.TileType.L3_T4: InstanceEffectDestroyEmptyHit(position);
			break;
		case Tile.TileType.L4_T1: InstanceEffectDestroyEmptyHit(position);
			break;
		case Tile.TileType.L4_T2: InstanceEffectDestroyEmptyHit(position);
			break;	
		}
	}
	
	/// <summary>
	/// Only object type 2 has a hit effect, the tree dig effect; other types spawn nothing.
	/// </summary>
	public void AddEffectHitObject(byte type, Vector2 position)
	{
		if (type == 2)
		{
			InstanceEffectHit("DigEffectTree", position);
		}
	}
	/// <summary>
	/// Type 2 gets the tree dig effect with DestroyEffect, and types 1, 3 and 4 get DestroyEffect
	/// alone; any other type gets nothing.
	/// </summary>
	public void AddEffectDestroyObject(byte type, Vector2 position)
	{
		switch (type)
		{
		case 1: InstanceEffectDestroyEmptyHit(position);
			break;
		case 2: InstanceEffectDestroy("DigEffectTree", position);
			break;
		case 3: InstanceEffectDestroyEmptyHit(position);
			break;
		case 4: InstanceEffectDestroyEmptyHit(position);
			break;	
		}
	}

	/// <summary>
	/// Uses the same prefabs as AddEffectDestroy for L1 and L2, without DestroyEffect; L3, L4 and
	/// lava show no hit effect.
	/// </summary>
	public void AddEffectHit(Tile.TileType tileType, Vector2 position)
	{
		switch (tileType)
		{
		case Tile.TileType.L0_LAVA: break;
		case Tile.TileType.L1_T1: InstanceEffectHit("DigEffectL1", position);
			break;
		case Tile.TileType.L1_T2: InstanceEffectHit("DigEffectL1", position);
			break;
		case Tile.TileType.L1_T3: InstanceEffectHit("DigEffectL1", position);
			break;
		case Tile.TileType.L1_T4: InstanceEffectHit("DigEffectL1_T4", position);
			break;
		case Tile.TileType.L2_T1: InstanceEffectHit("DigEffectL2", position);
			break;
		case Tile.TileType.L2_T2: InstanceEffectHit("DigEffectL2_T2", position);
			break;
		case Tile.TileType.L2_T3: InstanceEffectHit("DigEffectL2", position);
			break;
		case Tile.TileType.L3_T1: break;
		case Tile.TileType.L3_T2: break;
		case Tile.TileType.L3_T3: break;
		case Tile.TileType.L3_T4: break;
		case Tile.TileType.L4_T1: break;
		case Tile.TileType.L4_T2: break;	
		}
	}
	 public GameObject AddEffectHitTileMine(GameObject tile)
    {
    	GameObject effect = Resources.Load("Prefabs/Effects/DigEffectTileInMine", typeof(GameObject)) as GameObject;

    	GameObject digObj = Instantiate(effect, transform.position, Quaternion.identity);
		// Parenting to the tile and zeroing the local position puts the effect exactly on the
		// tile. Reparenting to the shared effects container keeps that world position, so the
		// effect is not removed along with the tile.
		digObj.transform.parent = tile.transform;
		digObj.transform.localPosition = Vector3.zero;
		digObj.transform.parent = MinesController.Instance.effects.transform;
	    digObj.SetActive(true);
		return digObj;
    }
    public GameObject AddEffectDestroyTileMine(GameObject tile)
    {
    	GameObject effect = Resources.Load("Prefabs/Effects/DestroyEffectTileInMine", typeof(GameObject)) as GameObject;
    	
    	GameObject digObj = Instantiate(effect, transform.position, Quaternion.identity);

		digObj.transform.parent = tile.transform;
		digObj.transform.localPosition = Vector3.zero;
		digObj.transform.parent = MinesController.Instance.effects.transform;
    	
	    digObj.SetActive(true);
		return digObj;
    }
	void InstanceEffectHit(string nameEffect, Vector2 position)
	{
		GameObject effect = Resources.Load("Prefabs/Effects/"+nameEffect, typeof(GameObject)) as GameObject;
		
		GameObject digObj = Instantiate(effect, transform.position, Quaternion.identity);
		digObj.transform.position = new Vector3(position.x, position.y, 0);
		// Activates the copy, which matters if the prefab is stored inactive.
		digObj.SetActive(true);
	}
	
	void InstanceEffectDestroy(string nameEffect, Vector2 position)
	{
		GameObject effect = Resources.Load("Prefabs/Effects/"+nameEffect, typeof(GameObject)) as GameObject;
		GameObject destroyEffect = Resources.Load("Prefabs/Effects/DestroyEffect", typeof(GameObject)) as GameObject;
		
		GameObject destroyObj = Instantiate(destroyEffect, transform.position, Quaternion.identity);
		GameObject digObj = Instantiate(effect, transform.position, Quaternion.identity);
		// The destroy effect becomes a child of the dig effect with zero local position, so both
		// appear at the given point and it is destroyed together with the dig effect.
		destroyObj.transform.parent = digObj.transform;
		digObj.transform.position = new Vector3(position.x, position.y, 0);
		
		destroyObj.transform.localPosition = Vector3.zero;
		digObj.SetActive(true);
		destroyObj.SetActive(true);
	}
	void InstanceEffectDestroyEmptyHit(Vector2 position)
	{
		GameObject destroyEffect = Resources.Load("Prefabs/Effects/DestroyEffect", typeof(GameObject)) as GameObject;
		
		GameObject destroyObj = Instantiate(destroyEffect, transform.position, Quaternion.identity);
		// The copy has no parent, so its local position is its world position.
		destroyObj.transform.localPosition = new Vector3(position.x, position.y, 0);
		destroyObj.SetActive(true);
	}
}
