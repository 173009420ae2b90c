/*
 * Ad kinds are numbered from 1, so the default value 0 names no member.
 */
namespace VK.VKApi
{
	public enum AdsType
	{
		OnlyTargetAds = 1,
		OnlyDirectAppAds,
		AllAds
	}
}
