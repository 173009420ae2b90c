/*
 * Supplies hard-coded dungeon and player data to the battle code and loads scenes.
 * GetDungeonParam(int) returns a JSON text for each level. GetPlayerParam builds or fills a player
 * with fixed stats, and GetBattleWave returns one fixed battle. StartDungeon saves a battle
 * sequence and a starting index to PlayerPrefs, so the data is there when the battle scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MiniJSON;

namespace game.battle
{
	public class DungeonManager :MonoBehaviour, IDungeonModel
	{
	  /// <summary>
	  /// The level 0 text is the default, so any level other than 1, 2 or 3, including negative
	  /// ones, gets it. Each text gives duration, spawn delay, reward, payment, waves (start,
	  /// length, spawn delay) and monster ids. Some of the numbers are quoted as strings.
	  /// </summary>
	  public string GetDungeonParam(int lvl)
	  {
			string jsonData = "{\"msgid\":\"dungeon\", \"level\":0, \"duration\":50, \"deltatime\":\"1.5\", \"reward\":{\"crystals\":50, \"itemtype\":5, \"itemid\":1, \"itemcount\":1}, \"payment\":35,\"waves\":[{\"wavestart\":\"15\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"35\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"}],\"monsters\":[0,1,2,3,4]}";
			if (lvl == 1) {
				jsonData = "{\"msgid\":\"dungeon\", \"level\":1, \"duration\":70, \"deltatime\":\"1.5\", \"reward\":{\"crystals\":50, \"itemtype\":5, \"itemid\":2, \"itemcount\":1}, \"payment\":40,\"waves\":[{\"wavestart\":\"15\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"35\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"50\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"}],\"monsters\":[1,2,3,4,5,6]}";	
				// In the test build, level 1 is shortened to 10 seconds with no waves.
				if (GUIManager.testVersion)
				{
					jsonData = "{\"msgid\":\"dungeon\", \"level\":1, \"duration\":10, \"deltatime\":\"1.5\", \"reward\":{\"crystals\":5, \"itemtype\":5, \"itemid\":2, \"itemcount\":1}, \"payment\":200,\"waves\":[],\"monsters\":[1,2,3,4,5,6]}";
				}
			} else if (lvl == 2) {
				jsonData = "{\"msgid\":\"dungeon\", \"level\":2, \"duration\":90, \"deltatime\":\"1.5\", \"reward\":{\"crystals\":50, \"itemtype\":5, \"itemid\":1, \"itemcount\":2}, \"payment\":50,\"waves\":[{\"wavestart\":\"15\", \"waveduration\":\"8\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"40\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"55\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"}],\"monsters\":[3,4,5,6,7]}";	
			} else if (lvl == 3) {
				jsonData = "{\"msgid\":\"dungeon\", \"level\":3, \"duration\":120, \"deltatime\":\"1.5\", \"reward\":{\"crystals\":50, \"itemtype\":5, \"itemid\":3, \"itemcount\":1}, \"payment\":60,\"waves\":[{\"wavestart\":\"15\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"55\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"85\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"},{\"wavestart\":\"105\", \"waveduration\":\"5\", \"wavedeltatime\":\"0.5\"}],\"monsters\":[4,5,6,7,8,9]}";
			}
			return jsonData;
	  }
	
	  /// <summary>
	  /// Returns the battles built here, in the form MiniJSON parses them (lists of long ids).
	  /// </summary>
	  public Dictionary<string, object> GetDungeonParam()     
	  {
	    Dictionary<string, object> retval = new Dictionary<string, object>();
	
	    // battles[0] is three zeros, from default int initialisation.
	    int[][] battles = new int[3][];
	    battles[0] = new int[3];
	    battles[1] = new int[]{1};
	    battles[2] = new int[3]{1,2,1}; 
	
	    ArrayList battlesArray = new ArrayList(battles);
	    retval.Add("battles",battlesArray);
	
	    return (Dictionary<string, object>)Json.Deserialize(Json.Serialize(retval));
	  }
	
		/// <summary>
		/// Reads GetDungeonParam but ignores the result. It returns a 10-second battle with spawn
		/// delay 1 and a null wave list.
		/// </summary>
		public IBattleWave testReadDungeonParam(){
			Dictionary<string, object> json_dict = GetDungeonParam();
			BattleWaveImpl wave = new BattleWaveImpl(10, 1, null);
			return wave;
		}

		/// <summary>
		/// Each int ChangeParam adds to a fresh Player whose values start empty, so the resulting
		/// stats equal the values given.
		/// </summary>
		public IPerson GetPlayerParam(){
			IPerson player = new Player();
			player.ChangeParam(PersonParamType.LEVEL, 1);
			player.ChangeParam(PersonParamType.HIT_POINT, 100);
			player.ChangeParam(PersonParamType.ATTACK, 80);
			player.ChangeParam(PersonParamType.DEFENCE, 100);
			player.ChangeParam(PersonParamType.STAND, false);
			return player;
		}

		/// <summary>
		/// With a Player, the int values are added to any values already set, so a second call
		/// doubles level, hit points, attack and defence. STAND is overwritten instead.
		/// </summary>
		public void GetPlayerParam(IPerson player){
			player.ChangeParam(PersonParamType.LEVEL, 1);
			player.ChangeParam(PersonParamType.HIT_POINT, 100);
			player.ChangeParam(PersonParamType.ATTACK, 80);
			player.ChangeParam(PersonParamType.DEFENCE, 100);
			player.ChangeParam(PersonParamType.STAND, false);
		}

		/// <summary>
		/// Returns one 20-second battle that spawns every 1.5 s, with a single wave that starts at
		/// 10 s, lasts 3 s and spawns every 0.2 s.
		/// </summary>
		public IBattleWave GetBattleWave(){
			List<IWave> waveList = new List<IWave>();

			waveList.Add(new WaveImpl(10, 3, 0.2f));

			IBattleWave wave = new BattleWaveImpl(20, 1.5f, waveList);
			return wave;
		}

		public void StartDungeon()
		{
      Dictionary<string, object> retval = new Dictionary<string, object>();

      int[][] battles = new int[3][];
      battles[0] = new int[6]{1,1,2,4,3,3};
      battles[1] = new int[6]{1,1,1,2,2,3}; 
      battles[2] = new int[6]{2,1,2,1,3,3}; 

      ArrayList battlesArray = new ArrayList(battles);
      retval.Add("battles",battlesArray);
			// Stores the battles as JSON and resets the index to the first battle. Save writes
			// both before the scene changes.
			PlayerPrefs.SetString("battles", Json.Serialize(retval));
			PlayerPrefs.SetInt("battle num", 0);
			PlayerPrefs.Save();

			SceneManager.LoadScene ("BattleScene");
		}


		public void StartClickerDungeon(){
			SceneManager.LoadScene ("Cliker");
		}

		public void StartClickerDungeon2(){
			SceneManager.LoadScene ("Cliker2");
		}


	}
}
