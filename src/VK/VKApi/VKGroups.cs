/*
 * Asks about group membership through the VKRequests singleton rather than JSCore, passing each
 * argument as a name=value string.
 */
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	public static class VKGroups
	{
		/**
         * IsMember (API-метод)
         * Возвращает информацию о том, является ли пользователь участником группы.
         * https://vk.com/dev/groups.isMember
        */
		public static void IsMember(string group_id, string user_id , string user_ids, int extended,ResponseCallback callback)
		{
			// All four parameters are always sent, even when a string is empty, which yields
			// "user_id=".
			Singleton<VKRequests>.Instance.SendRequest("groups.isMember", callback,
			                                           "group_id=" + group_id,
			                                           "user_id=" + user_id,
			                                           "user_ids=" + user_ids,
			                                           "extended=" + extended);
		}
	}
}
