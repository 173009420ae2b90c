/*
 * Wave timing contract returning start time, duration and a delta, all as floats.
 */
namespace game.battle
{
	public interface IWave
	{
		float GetStartTime ();
		
		float GetDuration ();
		float GetDelta ();
	}
}
