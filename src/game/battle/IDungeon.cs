/*
 * Dungeon lifecycle: start from a string-keyed dictionary, end a battle, end the dungeon.
 */
using System.Collections.Generic;

namespace game.battle
{
	public interface IDungeon
	{
		void InitDungeon (Dictionary<string, object> battleDictionary);
		
		void EndBattle ();
		
		void EndDungeon ();
	}
}
