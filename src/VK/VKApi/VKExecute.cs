/*
 * Sends the execute API call through JSCore.Api as a semicolon-separated key:value string,
 * together with the callback's method name for routing the response.
 */
using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	internal static class VKExecute
	{
		/**
         * Execute (API-метод)
         * Execute
         * https://vk.com/dev/execute
        */
		public static void Execute(string api_id, string sig, string v, string code, string format, int test_mode, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			var send = $"api_id:{api_id};sig:{sig};v:{v};code:{code}"
			           +$"{(format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format)}"
			           +$"{(test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode)}";
			// MethodInfo.ToString gives text like "Void Response(System.String)"; dropping five
			// characters and cutting before '(' leaves "Response".
			JSCore.Api("execute", send, back.Substring(0, back.IndexOf('(')));
		}
	}
}
