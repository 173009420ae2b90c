/*
 * Holds one battle's timing, fixed at construction: total duration, delay between monster spawns
 * and the list of waves. The IBattleWave getters return these values unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.battle
{
	public class BattleWaveImpl :  IBattleWave
	{
		public BattleWaveImpl(float lenghtTime, float delta, List<IWave> listWave)
		{
			this.lenghtTime = lenghtTime;
			this.listWave = listWave;
			this.deltaCreateMonsterBetweenWaves = delta;
		}

		#region IBattleWave implementation

		public float GetBattleDuration ( )
		{
			return lenghtTime;
		}

		public float GetDeltaCreateMonstersBetweenWaves ( )
		{
			return deltaCreateMonsterBetweenWaves;
		}

		public List<IWave> GetWaves ( )
		{
			return listWave;
		}

		#endregion

		private float lenghtTime;
		private float deltaCreateMonsterBetweenWaves;
		private List<IWave> listWave;
	}
}
