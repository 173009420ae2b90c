/*
 * All three members share -1, so they compare equal and are interchangeable.
 */
namespace VK.VKApi
{
	public enum VKDefault
	{
		All = -1, 
		CurrentUser = -1, 
		Ingnore = -1
	}
}
