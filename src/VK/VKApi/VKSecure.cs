/*
 * Builds requests for the secure.* server methods and hands each one to JSCore.Api together with
 * the callback's method name. Each method joins its arguments into one string of "key:value" pairs
 * separated by ';'. Most methods put timestamp and random first, but SecureSetLanguageValue and
 * SecureDeleteLanguageValue put api_id, sig and v ahead of them. An optional argument is dropped
 * when its text is empty or "-1", so -1 is the way to leave out an int. Only the callback's name
 * is passed on, not the delegate.
 */
using UnityEngine;

namespace VK.VKApi
{
    /// <summary>
    /// Internal, so only code in the same assembly can call these helpers.
    /// </summary>
    internal static class VKSecure
    {
        /// <summary>
        /// All four fields are required and are inserted as given, even when empty, because no
        /// emptiness test applies to them.
        /// </summary>
        public static void SecureSendNotification(string timestamp, int random, string uids, string message, VK.Core.ResponseCallback callback)
        {
            // For a void handler OnSent taking a string, the text "Void OnSent(System.String)"
            // loses its first five characters and everything from '(', which gives "OnSent".
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = "timestamp:" + timestamp + ";random:" + random + ";uids:" + uids + ";message:" + message;
            VK.Core.JSCore.Api("secure.sendNotification", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureSaveAppStatus(string timestamp, int random, int uid, string status, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Status is always sent, so an empty status still produces a trailing "status:" pair.
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid + ";status:" + status;
            VK.Core.JSCore.Api("secure.saveAppStatus", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureGetAppStatus(string timestamp, int random, int uid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid;
            VK.Core.JSCore.Api("secure.getAppStatus", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        /// <summary>
        /// Carries no user field, unlike SecureGetBalance, which adds a required uid.
        /// </summary>
        public static void SecureGetAppBalance(string timestamp, int random, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = "timestamp:" + timestamp + ";random:" + random;
            VK.Core.JSCore.Api("secure.getAppBalance", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureGetBalance(string timestamp, int random, int uid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid;
            VK.Core.JSCore.Api("secure.getBalance", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureWithdrawVotes(string timestamp, int random, int uid, int votes, int test_mode, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // An int's text is never empty, so only -1 drops test_mode, and 0 is kept. With uid 7,
            // votes 10 and test_mode -1 the request is "timestamp:ts;random:3;uid:7;votes:10".
            // With test_mode 1 it ends ";test_mode:1".
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid + ";votes:" + votes + (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode);
            VK.Core.JSCore.Api("secure.withdrawVotes", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureGetTransactionsHistory(string timestamp, int random, TransactionType type, int uid_from, int uid_to, string date_from, string date_to, int limit, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Every field after random is optional and brings its own ';'. The type field uses the
            // enum's ToString, which is the member name, or the number when no member matches, so
            // a value of -1 with no named member is dropped. With uid_from -1, uid_to 5, date_from
            // "", date_to "-1" and limit 20, the request keeps only ";uid_to:5;limit:20" after
            // type. A null date string throws NullReferenceException at ToString.
            string request = "timestamp:" + timestamp + ";random:" + random + (type.ToString() == string.Empty || type.ToString() == "-1" ? string.Empty : ";type:" + type) + (uid_from.ToString() == string.Empty || uid_from.ToString() == "-1" ? string.Empty : ";uid_from:" + uid_from) + (uid_to.ToString() == string.Empty || uid_to.ToString() == "-1" ? string.Empty : ";uid_to:" + uid_to) + (date_from.ToString() == string.Empty || date_from.ToString() == "-1" ? string.Empty : ";date_from:" + date_from) + (date_to.ToString() == string.Empty || date_to.ToString() == "-1" ? string.Empty : ";date_to:" + date_to) + (limit.ToString() == string.Empty || limit.ToString() == "-1" ? string.Empty : ";limit:" + limit);
            VK.Core.JSCore.Api("secure.getTransactionsHistory", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureAddRating(string timestamp, int random, int uid, int rate, string message, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // The message is the only optional field. Both "" and the literal text "-1" omit it,
            // and a null message throws at message.ToString().
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid + ";rate:" + rate + (message.ToString() == string.Empty || message.ToString() == "-1" ? string.Empty : ";message:" + message);
            VK.Core.JSCore.Api("secure.addRating", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureSetCounter(string timestamp, int random, int uid, int counter, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Counter is always sent, and 0 is written as ";counter:0".
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid + ";counter:" + counter;
            VK.Core.JSCore.Api("secure.setCounter", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureGetSMSHistory(string timestamp, int random, int uid, string date_from, string date_to, int limit, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Here uid is optional, unlike in SecureGetBalance. Because timestamp and random
            // always come first, the request never begins with ';' even when all four optional
            // fields are dropped.
            string request = "timestamp:" + timestamp + ";random:" + random + (uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : ";uid:" + uid) + (date_from.ToString() == string.Empty || date_from.ToString() == "-1" ? string.Empty : ";date_from:" + date_from) + (date_to.ToString() == string.Empty || date_to.ToString() == "-1" ? string.Empty : ";date_to:" + date_to) + (limit.ToString() == string.Empty || limit.ToString() == "-1" ? string.Empty : ";limit:" + limit);
            VK.Core.JSCore.Api("secure.getSMSHistory", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureSendSMSNotification(string timestamp, int random, int uid, string message, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Has the same shape as SecureSendNotification, but with a single int uid instead of a
            // uids string.
            string request = "timestamp:" + timestamp + ";random:" + random + ";uid:" + uid + ";message:" + message;
            VK.Core.JSCore.Api("secure.sendSMSNotification", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureGetSMS(string timestamp, int random, int uid, string date_from, string date_to, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Uses the same optional fields as SecureGetSMSHistory except limit, so uid -1 with
            // both dates empty reduces the request to timestamp and random.
            string request = "timestamp:" + timestamp + ";random:" + random + (uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : ";uid:" + uid) + (date_from.ToString() == string.Empty || date_from.ToString() == "-1" ? string.Empty : ";date_from:" + date_from) + (date_to.ToString() == string.Empty || date_to.ToString() == "-1" ? string.Empty : ";date_to:" + date_to);
            VK.Core.JSCore.Api("secure.getSMS", request, methodName.Substring(0, methodName.IndexOf('(')));
        }
        public static void SecureSetLanguageValue(string api_id, string sig, string v, string timestamp, int random, string key, string value, string locale, string description, string format, int test_mode, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // The fixed part runs api_id, sig, v, timestamp, random, key, value in that order.
            // After it come locale, description, format and test_mode, each dropped when empty or
            // "-1". For example, locale "", description "d", format "-1" and test_mode 0 append
            // ";description:d;test_mode:0".
            string request = "api_id:" + api_id + ";sig:" + sig + ";v:" + v + ";timestamp:" + timestamp + ";random:" + random +
                ";key:" + key + ";value:" + value + (locale.ToString() == string.Empty || locale.ToString() == "-1" ? string.Empty : ";locale:" + locale) + (description.ToString() == string.Empty || description.ToString() == "-1" ? string.Empty : ";description:" + description) +
                (format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format) + (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode);
            VK.Core.JSCore.Api("secure.setLanguageValue", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void SecureDeleteLanguageValue(string api_id, string sig, string v, string timestamp, int random, string key, string format, int test_mode, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Key is required and no value field is sent. Format and test_mode are optional by the
            // same empty-or-"-1" rule.
            string request = "api_id:" + api_id + ";sig:" + sig + ";v:" + v + ";timestamp:" + timestamp + ";random:" + random +
                ";key:" + key + (format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format) + (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode);
            VK.Core.JSCore.Api("secure.deleteLanguageValue", request, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
