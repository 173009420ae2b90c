/*
 * Supplies dungeon parameters, player data and the wave setup; one GetPlayerParam overload takes a
 * player in.
 */
using System.Collections.Generic;

namespace game.battle
{
	public interface IDungeonModel
	{
		Dictionary<string, object> GetDungeonParam ();
		
		IPerson GetPlayerParam ();
		
		void GetPlayerParam (IPerson player);
		
		IBattleWave GetBattleWave ();
	}
}
