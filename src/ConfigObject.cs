/*
 * Loads tile configuration at Start from two JSON text assets in Resources, parsed with MiniJSON.
 * One gives per-object sprite-state lists keyed by object id, the other per-layer tile settings
 * keyed by elevation. Parsing is strict: a missing file or key, a byte field outside 0 to 255, or
 * an unknown tile type name throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InfiniteWorld;
using MiniJSON;
using UnityEngine;

public class ConfigObject : Singleton<ConfigObject>
{
	private Dictionary<int, List<ObjectTileConfig>> _listTilesConfig = new Dictionary<int, List<ObjectTileConfig>>();
	private Dictionary<byte, ObjectDetailOnTileConfig> _listDetailOnTilesConfig = new Dictionary<byte, ObjectDetailOnTileConfig>();

	public Dictionary<int, List<ObjectTileConfig>> ListTilesConfig
	{
		get
		{
			return _listTilesConfig;
		}
	}

	public Dictionary<byte, ObjectDetailOnTileConfig> ListDetailOnTilesConfig
	{
		get
		{
			return _listDetailOnTilesConfig;
		}
	}

	private void Start()
	{
		LoadDetailConfig();
		LoadTileConfig();
	}

	/// <summary>
	/// Replaces the detail dictionary on every call. The file name depends on GUIManager.mapId: map
	/// 1 or lower uses "detail_tile-config", and map 3 uses "detail_tile-config_3". A repeated
	/// idObject makes Dictionary.Add throw.
	/// </summary>
	public void LoadDetailConfig()
	{
		_listDetailOnTilesConfig = new Dictionary<byte, ObjectDetailOnTileConfig>();
		var fileName = "detail_tile-config";
		if (Singleton<GUIManager>.Instance.mapId > 1)
		{
			fileName = "detail_tile-config_" + Singleton<GUIManager>.Instance.mapId;
		}
		var jsonFile = (TextAsset)Resources.Load(fileName, typeof (TextAsset));
		var jsonConfig = Json.Deserialize(jsonFile.ToString()) as Dictionary<string, object>;
		var objectsList = jsonConfig["objects"] as List<object>;
		foreach (Dictionary<string, object> childObjectConfig in objectsList)
		{
			var idObject = byte.Parse(childObjectConfig["idObject"].ToString());
			List<int> idSpriteSate = (childObjectConfig["idSpriteSate"] as List<object>)
					.Select(o => int.Parse(o.ToString()))
					.ToList();
			_listDetailOnTilesConfig.Add(idObject, new ObjectDetailOnTileConfig(idObject, idSpriteSate));
		}
	}

	/// <summary>
	/// Each entry of "layers" is an object whose keys are TileType names, each mapped to an object
	/// with amountOfDestruction and chanceShow. Layers get keys 1, 2, 3 in file order. The
	/// dictionary is not reset here, so a second call repeats key 1 and Add throws.
	/// </summary>
	public void LoadTileConfig()
	{
		var jsonFile = (TextAsset)Resources.Load("type-tiles-config", typeof (TextAsset));
		var jsonConfig = Json.Deserialize(jsonFile.ToString()) as Dictionary<string, object>;
		var layers = jsonConfig["layers"] as List<object>;
		var indexElevation = 0;
		foreach (Dictionary<string, object> layer in layers)
		{
			var layerTiles = new List<ObjectTileConfig>();
			foreach (var tile in layer)
			{
				// Enum.Parse is case-sensitive here and throws for a name that is not a TileType.
				var tileType = (Tile.TileType)Enum.Parse(typeof (Tile.TileType), tile.Key);
				var amountOfDestruction =
					byte.Parse((layer[tile.Key] as Dictionary<string, object>)["amountOfDestruction"].ToString());
				var chanceShow = byte.Parse((layer[tile.Key] as Dictionary<string, object>)["chanceShow"].ToString());
				layerTiles.Add(new ObjectTileConfig(tileType, amountOfDestruction, chanceShow));
			}
			indexElevation++;
			_listTilesConfig.Add(indexElevation, layerTiles);
		}
	}

	public class ObjectTileConfig
	{
		public Tile.TileType typeTile;
		public byte amountOfDestruction;
		public byte chanceShow;

		public ObjectTileConfig(Tile.TileType typeTile, byte amountOfDestruction, byte chanceShow)
		{
			this.typeTile = typeTile;
			this.amountOfDestruction = amountOfDestruction;
			this.chanceShow = chanceShow;
		}

		public override string ToString()
		{
			return string.Format("Type: {0} \n AmountOfDestruction: {1} \n ChanceShow: {2}", typeTile,
				amountOfDestruction, chanceShow);
		}
	}

	public class ObjectDetailOnTileConfig
	{
		public List<int> idSpriteSate;
		public byte idObject;

		public ObjectDetailOnTileConfig()
		{
		}

		public ObjectDetailOnTileConfig(byte idObject, List<int> idSpriteSate)
		{
			this.idSpriteSate = idSpriteSate;
			this.idObject = idObject;
		}
	}

	/// <summary>
	/// Shape of a detail config holding a plain list of objects; LoadDetailConfig fills a
	/// dictionary instead.
	/// </summary>
	public class DetailOnTileConfig
	{
		public List<ObjectDetailOnTileConfig> objects;
	}
}
