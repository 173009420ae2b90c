/*
 * Combinable bit flags, each member a distinct power of two.
 */
using System;

namespace VK.JSApi
{
	[Flags]
	public enum SBSettings
	{
		/// <summary>
		/// All is zero, so it is the value with no flags set.
		/// </summary>
		All = 0,
		Notice = 1,
		Friends = 2,
		Photos = 4,
		Audio = 8,
		Video = 16,
		Matches = 32,
		Questions = 64,
		Wiki = 128,
		LeftMenu = 256,
		WallPublishing = 512,
		Status = 1024,
		Notes = 2048
	}
}
