using System.Runtime.CompilerServices;
using VK.VKApi;

namespace VK.VKApi
{
	public enum Privacy2
	{
		/// <summary>
		/// OnlyLeaders is 0, so default(Privacy2) selects it rather than All, which is 2.
		/// </summary>
		OnlyLeaders,
		OnlyMembers,
		All
	}
}
