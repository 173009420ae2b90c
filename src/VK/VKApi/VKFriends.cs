using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	/// <summary>
	/// Unlike the other files, this class tests the integers directly against -1 and tests the
	/// enums against 0.
	/// </summary>
	public static class VKFriends
	{
		/**
         * Get (API-метод)
         * Метод получения и сохранения списка друзей 
         * МЕТОД friends.get - см. описание (https://vk.com/dev/friends.get)
        */
		public static void Get(int uid, UsrFields fields, NameCase nameCase, int count, int offset, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// fields is a flags enum, so ToString gives "a, b". The spaces are removed to make
			// "a,b". A zero value for fields or nameCase leaves that field out.
			var send = $"uid:{uid}"
			           +$"{((int)fields == 0 ? string.Empty : ";fields:" + fields.ToString().Replace(" ", string.Empty))}"
			           +$"{((int)nameCase == 0 ? string.Empty : ";name_case:" + nameCase)}"
			           +$"{(count == -1 ? string.Empty : ";count:" + count)}"
			           +$"{(offset == -1 ? string.Empty : ";offset:" + offset)}";
			JSCore.Api("friends.get", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetAppUsers (API-метод)
         * Метод получения списка пользователей, установивших приложение, которые есть 
         * у него в друзьях См. описание (https://vk.com/dev/friends.getAppUsers)
        */
		public static void GetAppUsers(ResponseCallback callback)
		{
			// This call goes through VKRequests rather than JSCore.Api, so no callback name is
			// extracted here.
			Singleton<VKRequests>.Instance.SendRequest("friends.getAppUsers", callback);
		}
		/**
         * GetOnline (API-метод)
         * Метод для получения списка идентификаторов друзей пользователя, находящихся в сети.
        */
		public static void GetOnline(int uid, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// When uid is -1 an empty string is sent.
			var send = $"{(uid == -1 ? string.Empty : "uid:" + uid)}";
			JSCore.Api("friends.getOnline", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * GetMutual (API-метод)
         * Receive general list of friends ID between the current user (source user) and 
         * target user 
         * Метод для получения списка идентификаторов друзей между текущим пользователем 
         * и целевым пользователем
        */
		public static void GetMutual(int target_uid, int source_uid, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// target_uid is always sent. source_uid is dropped at -1.
			var send = $"target_uid:{target_uid}"
			           +$"{(source_uid == -1 ? string.Empty : ";source_uid:" + source_uid)}";
			JSCore.Api("friends.getMutual", send, back.Substring(0, back.IndexOf('(')));
		}
	}
}
