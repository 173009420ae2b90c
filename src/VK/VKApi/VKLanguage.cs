/*
 * Builds the language.getValues request as a semicolon-separated key:value string and passes it to
 * JSCore.Api with the callback's method name.
 */
using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	internal static class VKLanguage
	{
		/**
         * LanguageGetValues (API-метод)
         * Метод language.getValues возвращает языковые переменные на заданном языке.
         * https://vk.com/dev/language.getValues
        */
		public static void LanguageGetValues(string api_id, string sig, string v, string language, string keys, int all, string format, int test_mode, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// api_id, sig and v are always sent; each later field is left out when its text is
			// empty or -1, and an int like all can only be dropped by -1.
			var send = $"api_id:{api_id};sig:{sig};v:{v}"
			           +$"{(language.ToString() == string.Empty || language.ToString() == "-1" ? string.Empty : ";language:" + language)}"
			           +$"{(keys.ToString() == string.Empty || keys.ToString() == "-1" ? string.Empty : ";keys:" + keys)}"
			           +$"{(all.ToString() == string.Empty || all.ToString() == "-1" ? string.Empty : ";all:" + all)}"
			           +$"{(format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format)}"
			           +$"{(test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode)}";
			// The reply target is the callback's method name, cut from its ToString before the
			// '('.
			JSCore.Api("language.getValues", send, back.Substring(0, back.IndexOf('(')));
		}
	}
}
