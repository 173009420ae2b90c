using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	/// <summary>
	/// Each wrapper here turns its arguments into a "name:value;name:value" string and hands it to
	/// JSCore.Api. It also passes the callback's method name, which JSCore.Api receives as the name
	/// to answer to.
	/// </summary>
	internal static class VKApp
	{
		/**
         * GetVariable (API-метод)
         * Метод getVariable позволяет запросить одну переменную VK. См. страницу по метду getVariableпортала разработчиков VK
         * Требуемые полномочия: Приложение
         * https://vk.com/dev/apps.getVariable/
         * 
        */
		public static void GetVariable(int key, int user_id, int session, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// key is always sent. user_id and session are left out when they are -1. For example,
			// (5, -1, 3) gives "key:5;session:3".
			var send = $"key:{key}"
			           + $"{(user_id.ToString() == string.Empty || user_id.ToString() == "-1" ? string.Empty : ";user_id:" + user_id)}"
			           + $"{(session.ToString() == string.Empty || session.ToString() == "-1" ? string.Empty : ";session:" + session)}";
			// The name passed here is the callback's method name, so that method has to be
			// reachable by that name on the receiving side.
			JSCore.Api("getVariable", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetVariables (API-метод)
         * Метод getVariables позволяет запросить несколько переменных VK.
         * Требуемые полномочия: Приложение
         * https://vk.com/dev/apps.getMassVariables
        */
		public static void GetVariables(int key, int count, int user_id, int session, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// key and count are always sent. user_id and session are dropped when they are -1, in
			// the same way as in GetVariable.
			var send = $"key:{key};count:{count}"
			           + $"{(user_id.ToString() == string.Empty || user_id.ToString() == "-1" ? string.Empty : ";user_id:" + user_id)}"
			           + $"{(session.ToString() == string.Empty || session.ToString() == "-1" ? string.Empty : ";session:" + session)}";
			JSCore.Api("getVariables", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * PutVariable (API-метод)
         * Метод putVariable позволяет обновить переменную VK. См. страницу метода putVariable портала разработчиков VK
         * Требуемые полномочия: Приложение
         * https://vk.com/dev/apps.putVariable/
        */
		public static void PutVariable(int key, string value, int user_id, int session, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// value goes in unchanged and must not be null. For example, (2, "abc", -1, -1) gives
			// "key:2;value:abc".
			var send =$"key:{key};value:{value}"
			          +$"{(user_id.ToString() == string.Empty || user_id.ToString() == "-1" ? string.Empty : ";user_id:" + user_id)}"
			          +$"{(session.ToString() == string.Empty || session.ToString() == "-1" ? string.Empty : ";session:" + session)}";
			JSCore.Api("putVariable", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetHighScores (API-метод)
         * Метод getHighScores позволяет запросить таблицу результатов приложения.
         * Требуемые полномочия: Приложение
        */
		public static void GetHighScores(ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// This method takes no parameters, so an empty string is sent.
			var send = string.Empty;
			JSCore.Api("getHighScores", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * setUserScore (API-метод)
         * Метод setUserScore позволяет записать результат текущего пользователя в текущем приложении.
         * Требуемые полномочия: Приложение
         * https://vk.com/dev/apps.setUserScore
        */
		public static void SetUserScore(string score, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// score is a string and goes in as given, so the caller formats the number.
			var send = $"score:{score}";
			JSCore.Api("setUserScore", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetMessages (API-метод)
         * Метод getMessages позволяет запросить последние сообщения из актуальной сессии приложения. Только для приложений риложений, работающих в рамках сессии. В этом случае расчет рейтинга необходимо проводить при помощи этого метода и с использованием приложения, серверная часть которого будет хранить результаты игрока.
         * https://vk.com/dev/apps.getMessages
        */
		public static void GetMessages(int messages_to_get, int session, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Each field is left out when it is -1. When messages_to_get is -1 and session is set,
			// the separator before "session:" is trimmed off.
			var send = $"{(messages_to_get.ToString() == string.Empty || messages_to_get.ToString() == "-1" ? string.Empty : "messages_to_get:" + messages_to_get)}"
			           +$"{(session.ToString() == string.Empty || session.ToString() == "-1" ? string.Empty : ";session:" + session)}";
			JSCore.Api("getMessages", send.TrimStart(';'), back.Substring(0, back.IndexOf('(')));
		}
		/**
         * SendMessage (API-метод)
         * Метод sendMessage позволяет отправить последние сообщения из актуальной сессии приложения. Только для приложений, работающих в рамках сессии. В этом случае расчет рейтинга необходимо проводить при помощи этого метода и с использованием приложения, серверная часть которого будет хранить результаты игрока.
         * https://vk.com/dev/apps.sendMessage
        */
		public static void SendMessage(string message, int session, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// message is always sent and must not be null. session is dropped when it is -1.
			var send = $"message:{message}"
			           +$"{(session.ToString() == string.Empty || session.ToString() == "-1" ? string.Empty : ";session:" + session)}";
			JSCore.Api("sendMessage", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetServerTime (API-метод)
         * Метод getServerTime позволяет запросить время на серверах VK Применяется для расчета рейтинга в приложениях
         * https://vk.com/dev/apps.getServerTime
        */
		public static void GetServerTime(ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			var send = string.Empty;
			JSCore.Api("getServerTime", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetAds (API-метод)
         * Метод getAds позволяет запросить рекламные объявления для приложения.
        */
		public static void GetAds(int count, AdsType type, string apps_ids, int min_price, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Each field is left out when its text is empty or "-1". apps_ids is a string, so it
			// is tested as text and must not be null. type is tested by its enum name.
			var send = $"{(count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : "count:" + count)}"
			           +$"{(type.ToString() == string.Empty || type.ToString() == "-1" ? string.Empty : ";type:" + type)}"
			           +$"{(apps_ids.ToString() == string.Empty || apps_ids.ToString() == "-1" ? string.Empty : ";apps_ids:" + apps_ids)}"
			           +$"{(min_price.ToString() == string.Empty || min_price.ToString() == "-1" ? string.Empty : ";min_price:" + min_price)}";
			JSCore.Api("getAds", send.TrimStart(';'), back.Substring(0, back.IndexOf('(')));
		}
		/**
         * SetNameInMenu (API-метод)
         * Метод setNameInMenu позволяет переопределить имя приложения в левом вертикальном меню.
         * https://vk.com/dev/apps.setNameInMenu
        */
		public static void SetNameInMenu(string name,ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// name goes in as given and must not be null.
			var send = $"name:{name}";
			JSCore.Api("setNameInMenu", send, back.Substring(0, back.IndexOf('(')));
		}
	}
}
