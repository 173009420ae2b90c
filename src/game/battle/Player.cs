/*
 * Stores a person's parameters as ints keyed by type, with booleans kept as 1 or 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.battle
{
	public class Player : IPerson
	{
		public Player(){
			
		}

		#region IPerson implementation

		public void ChangeParam ( PersonParamType type, bool value )
		{
			int intBool = (value == true)?1:0;
			if(playerParam.ContainsKey(type)){
				playerParam[type] = intBool;
			}
			else{
				playerParam.Add(type, intBool);
			}
		}

		/// <summary>
		/// Int values are added to any existing value rather than replacing it. For example,
		/// HIT_POINT 100 followed by -30 leaves 70.
		/// </summary>
		public void ChangeParam ( PersonParamType type, int value )
		{
			if(playerParam.ContainsKey(type)){
				playerParam[type] += value;
			}
			else{
				playerParam.Add(type, value);
			}
		}



		/// <summary>
		/// A missing type reads as false here and as 0 in GetInt.
		/// </summary>
		public bool GetBoolean ( PersonParamType type )
		{
			if(playerParam.ContainsKey(type)){
				return playerParam[type] > 0?true:false;
			}
			return false;
		}

		public int GetInt ( PersonParamType type )
		{
			if(playerParam.ContainsKey(type)){
				return playerParam[type];
			}
			return 0;
		}

		public void SetCharacter ( List<object> listParams )
		{
		}

		public int GetId ( ){
			return 0;
		}

		#endregion

		private Dictionary<PersonParamType, int> playerParam = new Dictionary<PersonParamType, int>();
	}
}
