/*
 * Sends SMS prefix set and get requests through JSCore.Api, passing the server method name, a
 * "prefix:" request string or an empty one, and the callback's bare method name.
 */
using UnityEngine;

namespace VK.VKApi
{
    internal static class VKSMS
    {
        public static void SetSMSPrefix(string prefix, VK.Core.ResponseCallback callback)
        {
            // For a void handler, MethodInfo.ToString gives text such as "Void
            // OnPrefix(System.String)". Removing five characters and cutting at '(' leaves
            // "OnPrefix", and only that name reaches JSCore.Api.
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = "prefix:" + prefix;
            VK.Core.JSCore.Api("setSMSPrefix", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void GetSMSPrefix(VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = string.Empty;
            VK.Core.JSCore.Api("getSMSPrefix", request, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
