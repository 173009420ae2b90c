/*
 * Steps a tile object through the sprite ids in idSpriteSate, one per Dig, and destroys it once
 * Dig passes the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorObjectOnTile : MonoBehaviour {
	public tk2dSprite _tk2dSprite;
	int _currentState;
	public List<int> idSpriteSate = new List<int>();
	public bool isDestruction;

	// Use this for initialization
	void Start () {
		_tk2dSprite = GetComponent<tk2dSprite>();
	}
	public void Dig()
	{
		_currentState++;
		if (_currentState < idSpriteSate.Count)
		{
			_tk2dSprite.SetSprite(idSpriteSate[_currentState]);
		}
		else
		{
			DestroyObject();
		}
	}
	public void SetState(int state)
	{
		_currentState = state;
		// state must be a valid index into idSpriteSate, or the list indexer throws.
		_tk2dSprite.SetSprite(idSpriteSate[state]);
	}
	public int CountState
	{
		get{return idSpriteSate.Count;}
	}
	public void DestroyObject()
	{
		Destroy(gameObject);
	}
}
