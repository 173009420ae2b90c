/*
 * Radius choices numbered 1 to 4, so the default value 0 is unassigned.
 */
namespace VK.VKApi
{
	public enum RadiusType
	{
		_100m = 1,
		_800m,
		_6km,
		_50km
	}
}
