/*
 * Three sort orders numbered 0 to 2, with UpdateDec as the default.
 */
namespace VK.VKApi
{
	public enum QSortType
	{
		UpdateDec,
		CreationInc,
		CreationDec
	}
}
