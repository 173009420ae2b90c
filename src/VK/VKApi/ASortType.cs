/*
 * Two date sort orders, ascending at 0 and descending at 1.
 */
namespace VK.VKApi
{
	public enum ASortType
	{
		DateInc,
		DateDec
	}
}
