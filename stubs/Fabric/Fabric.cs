// Stand-in for the Fabric SDK (Crashlytics, Answers internals): plain replacement that records what it is given.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		// Custom exceptions recorded, as "name: reason".
		public static readonly List<string> Recorded = new List<string>();

		public static void RecordCustomException(string name, string reason, string stackTraceString)
		{
			Recorded.Add(name + ": " + reason);
		}
	}
}

namespace Fabric.Answers.Internal
{
	public class AnswersEventInstanceJavaObject
	{
		public AndroidJavaObject javaObject;
	}
}
