/*
 * Privacy levels where Default is -1 and All starts counting at 0.
 */
namespace VK.VKApi
{
	public enum Privacy
	{
		Default = -1,
		All,
		Friends,
		FnFs,
		OnlyMe
	}
}
