/*
 * Schedules and cancels Android local notifications by calling static methods on a Java plugin
 * class through AndroidJavaClass. Each method opens the class, makes one static call and disposes
 * it at the end of the method. Delays and timeouts go in as seconds and are multiplied by 1000
 * before the call, and colours are packed into one int.
 */
using UnityEngine;
using System;

internal class LocalNotification {
	public enum NotificationExecuteMode {
		Inexact,
		Exact,
		ExactAndAllowWhileIdle
	}
	static string fullClassName = "com.cysator.notificationunityplugin.UnityNotificationManager";
	static string mainActivityClassName = "com.VKPlugin.SocialVKPlugin.MainActivity";

	public static void SendNotification(int id, TimeSpan delay, string title, string message) {
		// The TimeSpan is cut to whole seconds, so 90.7 s becomes 90. A white background, sound
		// on, vibration and lights off and inexact mode apply.
		SendNotification(id, (int)delay.TotalSeconds, title, message, Color.white, true, false, false);
	}

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = false, bool lights = false,
	                                    NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact) {
		using AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (pluginClass != null) {
			// The message is passed twice in a row. The colour packs as r*65536 + g*256 + b, so
			// (255,128,0) gives 16744448. The mode goes in as its ordinal: Inexact 0, Exact 1,
			// ExactAndAllowWhileIdle 2.
			pluginClass.CallStatic("SetNotification", id, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0,
			                       bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b, (int)executeMode, mainActivityClassName);
		}
	}
	
	public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true) {
		using AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (pluginClass != null) {
			// The timeout is also converted to milliseconds and follows the repeated message.
			// Unlike SetNotification, no execute mode is passed.
			pluginClass.CallStatic("SetRepeatingNotification", id, delay * 1000, title, message, message, timeout * 1000, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0,
			                       bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b, mainActivityClassName);
		}
	}

	public static void CancelNotification(int id) {
		using AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (pluginClass != null) {
			pluginClass.CallStatic("CancelNotification", id);
		}
	}

	public static void CancelAllNotifications() {
		using AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
		if (GUIManager.testVersion)
			Debug.Log("pluginClass is null: " + (pluginClass == null));
		if (pluginClass != null) {
			pluginClass.CallStatic("CancelAll", 101);
		}
	}
}
