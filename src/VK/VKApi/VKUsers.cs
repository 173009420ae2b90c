using System;
using System.Collections.Generic;
using VK.Core;

namespace VK.VKApi
{
    public static class VKUsers
    {
        #region Boot Field
        /// <summary>
        /// Calls isAppUser for the given user, or without a user when uid is -1
        /// </summary>
        /// <param name="uid">VKontakte user ID</param>
        /// <param name="callback">Method will be called after receiving the server response</param>

        public static void IsAppUser(int uid, ResponseCallback callback)
        {
            // Taken before the uid check so both branches pass the same bare callback name, e.g.
            // "Void OnUser(System.String)" becomes "OnUser".
            string methodName = callback.Method.ToString().Remove(0, 5);
            if (uid == -1)
            {
                JSCore.Api("isAppUser", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
            }
            else
            {
                JSCore.Api("isAppUser", "uid:" + uid, methodName.Substring(0, methodName.IndexOf('(')));
            }
        }

        /// <summary>
        /// Returns detailed information about users
        /// </summary>
        /// <param name="users">List of IDs, or domains, separated by commas</param>
        /// <param name="fields">user Fields</param>
        /// <param name="nameCase">Type of appeal to the user</param>
        /// <param name="callback">Method that will be called after receiving the server response</param>
        /// <param name="useDomains">For use domains to true</param>
        public static void GetProfiles(string users, UsrFields fields, NameCase nameCase, ResponseCallback callback, params bool[] useDomains)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);

            // Only the first useDomains flag counts: none or false sends the list as uids, true
            // sends it as domains. fields is dropped at none; otherwise its text loses spaces, so
            // a combined value printed as "x, y" goes out as "x,y". name_case is dropped at none.
            string request = ((useDomains.Length == 0 || (useDomains.Length != 0 && useDomains[0] == false)) ? "uids:" : "domains:") + users + (fields == UsrFields.none ? string.Empty : ";fields:" + fields.ToString().Replace(" ", string.Empty)) + (nameCase == NameCase.nom_Default ? string.Empty : ";name_case:" + nameCase);
            JSCore.Api("getProfiles", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        /// <summary>
        /// Calls without arguments send an empty request, and only the callback name varies.
        /// </summary>
        public static void GetUserBalance(ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            JSCore.Api("getUserBalance", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void GetUserSettings(ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            JSCore.Api("getUserSettings", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void GetGroups(ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            JSCore.Api("getGroups", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void GetGroupsFull(ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            JSCore.Api("getGroupsFull", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
    #endregion
}
