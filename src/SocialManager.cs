/*
 * Keeps one shared list of social backends. A backend is added by index, looked up by index, and
 * every backend in the list receives a text posted to all walls.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Социалочки
/// </summary>
public class SocialManager
{
	private List<ISocialFactory> mSocialList = new List<ISocialFactory>();

	private static SocialManager gsSharedInstance;

	public static SocialManager sharedInstance
	{
		get
		{
			// The shared instance is created on first access.
			return gsSharedInstance ?? (gsSharedInstance = new SocialManager());
		}
	}

	public bool InitSocialByIndex(SocialIndex socialIndex)
	{
		ISocialFactory factory = null;
		// Only VKontakte creates a backend, and any other index returns false. Calling it twice
		// adds a second entry, and lookups find the first one.
		switch (socialIndex)
		{
			case SocialIndex.VKontakte:
				factory = new SocialVK();
                mSocialList.Add(factory);
				break;
        }
		return factory != null;
	}


	public ISocialFactory GetSocialByIndex(SocialIndex socialIndex)
	{
		// Returns null when no backend with that index was added.
		return mSocialList.Find(c => c.SocialIndex == socialIndex);
	}


	public void postAllToWall(string text)
	{
		foreach (var c in mSocialList)
		{
			c.PostTextToWall(text);
		}
	}
}
