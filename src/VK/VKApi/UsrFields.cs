namespace VK.VKApi
{
	// User profile fields; a value's text is sent as the request's "fields" list.
	[System.Flags]
	public enum UsrFields
	{
		none = 0,
		sex = 1,
		bdate = 2,
		city = 4,
		country = 8,
		photo_50 = 16,
		photo_100 = 32,
		online = 64
	}
}
