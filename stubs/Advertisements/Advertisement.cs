// Stand-in for Unity Ads (UnityEngine.Advertisements): plain replacement, not the real plug-in; every ad plays to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Placements shown, in order.
		public static readonly List<string> Shown = new List<string>();

		public static bool IsReady(string placementId = null)
		{
			return true;
		}

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			Shown.Add(placementId);
			EngineHost.Report("ad shown: " + placementId);
			if (showOptions != null && showOptions.resultCallback != null)
			{
				showOptions.resultCallback(ShowResult.Finished);
			}
		}
	}
}
