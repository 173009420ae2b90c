/*
 * Wraps the Android Answers singleton. The constructor fetches it through the Java getInstance
 * method, and Log calls the named Java method on it, passing the event's Java object.
 */
using UnityEngine;

namespace Fabric.Answers.Internal
{
    internal class AnswersSharedInstanceJavaObject
    {
        private AndroidJavaObject javaObject;

        public AnswersSharedInstanceJavaObject()
        {
            AndroidJavaClass answers = new AndroidJavaClass("com.crashlytics.android.answers.Answers");
            javaObject = answers.CallStatic<AndroidJavaObject>("getInstance", new object[0]);
        }

        public void Log(string methodName, AnswersEventInstanceJavaObject eventInstance)
        {
            this.javaObject.Call(methodName, new object[1]
            {
                eventInstance.javaObject
            });
        }
    }
}
