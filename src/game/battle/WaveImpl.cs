/*
 * Holds one monster wave's start time, duration and spawn delay, set in the constructor and
 * returned by the IWave getters.
 */
using UnityEngine;

namespace game.battle
{
	public class WaveImpl : IWave
	{
		public WaveImpl(float startTime, float duration, float delta) {
			this.startTime = startTime;
			this.duration = duration;
			this.delta = delta;
		}

		#region IWave implementation

		public float GetDelta ( )
		{
			return delta;
		}

		public float GetDuration ( )
		{
			return duration;
		}

		public float GetStartTime ( )
		{
			return startTime;
		}
		#endregion

		private float startTime;
		private float duration;
		private float delta;

	}
}
