/*
 * Battle timing contract giving total duration, the delay between waves, and the waves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game.battle
{
	public interface IBattleWave
	{
		float GetBattleDuration ();
		
		float GetDeltaCreateMonstersBetweenWaves ();
		
		List<IWave> GetWaves ();
	}
}
