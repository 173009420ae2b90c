using System.Runtime.CompilerServices;
using VK.VKApi;

namespace VK.VKApi
{
	public enum QSortType2
	{
		/// <summary>
		/// Date is 0, so an unset QSortType2 value means Date.
		/// </summary>
		Date,
		Comments
	}
}
