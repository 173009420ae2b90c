/*
 * Creation-order sorts; descending is 0 and so the default value.
 */
namespace VK.VKApi
{
	public enum NSortType
	{
		CreationDec,
		CreationInc
	}
}
