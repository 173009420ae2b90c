// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): plain replacement that records calls and returns defaults.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		// Every call, as "Class.method(arg, arg)".
		public static readonly List<string> Calls = new List<string>();

		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Record("<init>", args);
		}

		protected AndroidJavaObject(string className, bool quiet)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Record<T>(methodName, args);
		}

		// Releases the Java reference; here there is none.
		public void Dispose()
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Record<T>(methodName, args);
		}

		void Record(string methodName, object[] args)
		{
			Calls.Add(className + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
		}

		T Record<T>(string methodName, object[] args)
		{
			Record(methodName, args);
			// Calls are only recorded: typed ones give default(T), or a new recording object when
			// T is AndroidJavaObject, not the Java method's result as in Unity.
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + methodName + "()", true) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}
}
