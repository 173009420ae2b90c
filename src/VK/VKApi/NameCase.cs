/*
 * Name case selector; the first member, at value 0, is the default.
 */
namespace VK.VKApi
{
	public enum NameCase
	{
		nom_Default,
		gen,
		dat,
		acc,
		ins,
		abl
	}
}
