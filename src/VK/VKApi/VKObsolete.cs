using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	/// <summary>
	/// These are wrappers for the older calls, built in the same "name:value" format.
	/// </summary>
	internal static class VKObsolete
	{
		#region Устаревшие методы
		/**
         *getUserInfo (API-метод)
         *Метод возвращает информацию о текущем пользователе.
         *Требуемые полномочия: profile
         *Требуемые параметры: api_id, sig, v
         *https://vk.com/dev/getUserInfo
        */
		public static void getUserInfo(string api_id, string sig, string v, string format, int test_mode, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// api_id, sig and v are always sent. format and test_mode are optional.
			var send = $"api_id:{api_id};sig:{sig};v:{v}"
			           +$"{(format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format)}"
			           +$"{(test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode)}";
			JSCore.Api("getUserInfo", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * getUserInfoEx (API-метод)
         * Метод возвращает информацию о текущем пользователе, включая дату регистрации.
         * Требуемые полномочия: profile
         * Требуемые параметры: api_id, sig, v
         * https://vk.com/dev/getUserInfoEx
        */
		public static void getUserInfoEx(string api_id, string sig, string v, string format, int test_mode, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// The string is built exactly as in getUserInfo. Only the method name differs.
			var send = $"api_id:{api_id};sig:{sig};v:{v}"
			           +$"{(format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format)}"
			           +$"{(test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode)}";
			JSCore.Api("getUserInfoEx", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * activityget (API-метод)
         * Метод activity.get возвращает статус пользователя.
         * https://vk.com/dev/activity.get
        */
		public static void activityget(int uid, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// When uid is -1 an empty string is sent.
			var send = $"{(uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : "uid:" + uid)}";
			JSCore.Api("activity.get", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * activityset (API-метод)
         * Метод activity.set устанавливает текущий статус пользователя.
         * https://vk.com/dev/activity.set
        */
		public static void activityset(string text, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// text is always sent and must not be null.
			var send =$"text:{text}";
			JSCore.Api("activity.set", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * activitygetHistory (API-метод)
         * Метод activity.getHistory возвращает историю статуса пользователя.
         * https://vk.com/dev/activity.getHistory
        */
		public static void activitygetHistory(int uid, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// When uid is -1 an empty string is sent, as in activityget.
			var send = $"{(uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : "uid:" + uid)}";
			JSCore.Api("activity.getHistory", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * activitygetNews (API-метод)
         * Метод activity.getNews возвращает свежие обновления статусов друзей пользователя.
         * https://vk.com/dev/activity.getNews
        */
		public static void activitygetNews(string timestamp, int offset, int count, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// timestamp is a string and must not be null. When it is empty or "-1", the string
			// begins with ";offset:" or ";count:".
			var send = $"{(timestamp.ToString() == string.Empty || timestamp.ToString() == "-1" ? string.Empty : "timestamp:" + timestamp)}"
			           +$"{(offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset)}"
			           +$"{(count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count)}";
			JSCore.Api("activity.getNews", send, back.Substring(0, back.IndexOf('(')));
		}
		#endregion
	}
}
