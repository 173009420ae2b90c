/*
 * Date sort orders; DateInc is 0 and so the default, DateDec is 1.
 */
namespace VK.VKApi
{
	public enum NCSortType
	{
		DateInc,
		DateDec
	}
}
