/*
 * Battle contract: start with a monster list, end rounds, and ask whether monsters move.
 */
using System.Collections.Generic;

namespace game.battle
{
	public interface IBattle
	{
		void InitBattle (List<object> listMonsters);
		
		void EndBattleRound (bool monsterTurnEnd);
		
		bool IsMonsterTurn ();
	}
}
