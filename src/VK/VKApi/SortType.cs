/*
 * Two sort keys, Date at 0 and Duration at 1.
 */
namespace VK.VKApi
{
	public enum SortType
	{
		Date,
		Duration
	}
}
