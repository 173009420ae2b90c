/*
 * Tracks the damage to one object on a tile and shows it through a batched sprite, with
 * idSpriteSate holding one sprite id per damage state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectOnTile {

	private int _currentState;

	public tk2dBatchedSprite sprite;

	public byte typeObject;

	public Vector2 positonCenter;

	public List<int> idSpriteSate = new List<int>();

	public ObjectOnTile(byte typeObject)
	{
		this.typeObject = typeObject;
		
	}
	public void Dig(int forceOfDestruction)
	{
		// Damage accumulates across hits. With 3 states and force 2, the first hit shows state 2
		// and the second reaches 4, which plays the destroy effect and empties the sprite.
		_currentState += forceOfDestruction;
		if(_currentState < idSpriteSate.Count)
		{
			Singleton<EffectManager>.Instance.AddEffectHitObject(typeObject,positonCenter);
			sprite.spriteId = idSpriteSate[_currentState];
		}
		else
		{
			Singleton<EffectManager>.Instance.AddEffectDestroyObject(typeObject,positonCenter);
			sprite.type = tk2dBatchedSprite.Type.EmptyGameObject;
		}
	}

	public void SetState(int state)
	{
		// This changes only the shown sprite and leaves the accumulated damage as it is.
		sprite.spriteId = idSpriteSate[state];
	}

	public int CountState{get{return idSpriteSate.Count;}}

	public void DestroyObject()
	{
		sprite.type = tk2dBatchedSprite.Type.EmptyGameObject;
	}
}
