namespace VK.VKApi
{
	public enum QSearchSortType
	{
		/// <summary>
		/// Date is 0, so an unset QSearchSortType value means Date.
		/// </summary>
		Date,
		Comments
	}
}
