namespace VK.VKApi
{
	public enum PagePrivacy
	{
		/// <summary>
		/// OnlyLeaders is 0, so default(PagePrivacy) selects it rather than All, which is 2.
		/// </summary>
		OnlyLeaders,
		OnlyMembers,
		All
	}
}
