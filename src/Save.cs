/*
 * Serializable shapes for a saved map: a map holds tiles, and each tile holds nested layer tiles,
 * an object and byte-sized state.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

	[System.Serializable]
	public class SaveMapObject
	{
		public SaveTileObject[] tiles;
	}

	[System.Serializable]
	public class SaveTileObject
	{
		public SaveTileObject[] layers;
		public SaveOnTileObject ObjectOnTile;
		public byte Type,AmountOfDestruction,CurrentLayerIndex;
	}

	[System.Serializable]
	public class SaveOnTileObject
	{
		public byte Type;
	}
