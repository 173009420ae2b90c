/*
 * Wraps each offers.* call as a static method that builds a text parameter string and passes it to
 * JSCore.Api, along with the API method name and the name of the caller's callback. Each method
 * takes its callback name from the delegate's MethodInfo in the same way. It then writes arguments
 * as "key:value" pairs joined by ';'. Optional arguments are left out when their text is empty or
 * "-1", while required ones are always written. No method returns a value or keeps any state, so a
 * result can only arrive through whatever JSCore does with the callback name.
 */
using System;
using System.Collections.Generic;
using VK.Core;

namespace VK.VKApi
{
    static internal class VKOffers
    {
        //Редактирует и возвращает статус активности текущего предложения.
        public static void OffersEdit(string message, ResponseCallback callback)
        {
            // MethodInfo.ToString() gives the return type, a space, the method name and its
            // parameter list, for example "Void OnOffers(System.String)". Remove(0, 5) drops the
            // first five characters, and the Substring in the Api call then cuts at '(' to leave
            // "OnOffers". Only this name string is sent: the delegate's target object is not
            // passed on, so the callback is identified by name alone.
            var methodName = callback.Method.ToString().Remove(0, 5);
            // message is required and is written even when it is empty, so "message:" with no
            // value is a possible result.
            var parameters = "message:" + message;
            // JSCore.Api takes the API method name, the parameter string and the bare callback
            // name in that order; every method in this class ends with this same call.
            JSCore.Api("offers.edit", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Открывает окно предложения средств у пользователя.
        public static void OffersOpen(ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // An empty parameter string is passed when the call has no arguments; this is also
            // what an optional-only call produces when every argument is skipped.
            var parameters = string.Empty;
            JSCore.Api("offers.open", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Закрывает окно предложения средств у пользователя.
        public static void OffersClose(ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            var parameters = string.Empty;
            JSCore.Api("offers.close", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список предложений.
        public static void OffersGet(string uids, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // uids is optional here, so an empty string or the literal "-1" yields no parameters
            // at all. Any other value, such as "1,2", becomes "uids:1,2". Calling ToString on a
            // string returns the same text, so the test is really a plain comparison of the
            // string.
            var parameters = uids.ToString() == string.Empty || uids.ToString() == "-1" ? string.Empty : "uids:" + uids;
            JSCore.Api("offers.get", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Ищет предложения удовлетворяющие заданным параметрам.
        public static void OffersSearch(int count, string text, int age_from, int age_to, int city, int country, int sex, string online, string photo, int status, int politic, int university, int edu_form, int edu_status, int school, int district, int station, int group, string company, string position, string religion, string interests, string name, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Every one of the 23 search arguments is optional and is appended in declaration
            // order only when it passes the skip test. For int arguments ToString is never empty,
            // so -1 is the only value that drops them. For strings, both "" and "-1" drop them.
            // The first piece has no ';', and every later piece starts with ';'. For example,
            // count 10, sex 2 and all others -1 or "" give "count:10;sex:2".
            var parameters = (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : "count:" + count)
                             +
                             (text.ToString() == string.Empty || text.ToString() == "-1"
                                  ? string.Empty
                                  : ";text:" + text) +
                             (age_from.ToString() == string.Empty || age_from.ToString() == "-1"
                                  ? string.Empty
                                  : ";age_from:" + age_from) +
                             (age_to.ToString() == string.Empty || age_to.ToString() == "-1"
                                  ? string.Empty
                                  : ";age_to:" + age_to) +
                             (city.ToString() == string.Empty || city.ToString() == "-1" ? string.Empty : ";city:" + city)
                             +
                             (country.ToString() == string.Empty || country.ToString() == "-1"
                                  ? string.Empty
                                  : ";country:" + country) +
                             (sex.ToString() == string.Empty || sex.ToString() == "-1" ? string.Empty : ";sex:" + sex) +
                             (online.ToString() == string.Empty || online.ToString() == "-1"
                                  ? string.Empty
                                  : ";online:" + online) +
                             (photo.ToString() == string.Empty || photo.ToString() == "-1"
                                  ? string.Empty
                                  : ";photo:" + photo) +
                             (status.ToString() == string.Empty || status.ToString() == "-1"
                                  ? string.Empty
                                  : ";status:" + status) +
                             (politic.ToString() == string.Empty || politic.ToString() == "-1"
                                  ? string.Empty
                                  : ";politic:" + politic) +
                             (university.ToString() == string.Empty || university.ToString() == "-1"
                                  ? string.Empty
                                  : ";university:" + university) +
                             (edu_form.ToString() == string.Empty || edu_form.ToString() == "-1"
                                  ? string.Empty
                                  : ";edu_form:" + edu_form) +
                             (edu_status.ToString() == string.Empty || edu_status.ToString() == "-1"
                                  ? string.Empty
                                  : ";edu_status:" + edu_status) +
                             (school.ToString() == string.Empty || school.ToString() == "-1"
                                  ? string.Empty
                                  : ";school:" + school) +
                             (district.ToString() == string.Empty || district.ToString() == "-1"
                                  ? string.Empty
                                  : ";district:" + district) +
                             (station.ToString() == string.Empty || station.ToString() == "-1"
                                  ? string.Empty
                                  : ";station:" + station) +
                             (group.ToString() == string.Empty || group.ToString() == "-1"
                                  ? string.Empty
                                  : ";group:" + group) +
                             (company.ToString() == string.Empty || company.ToString() == "-1"
                                  ? string.Empty
                                  : ";company:" + company) +
                             (position.ToString() == string.Empty || position.ToString() == "-1"
                                  ? string.Empty
                                  : ";position:" + position) +
                             (religion.ToString() == string.Empty || religion.ToString() == "-1"
                                  ? string.Empty
                                  : ";religion:" + religion) +
                             (interests.ToString() == string.Empty || interests.ToString() == "-1"
                                  ? string.Empty
                                  : ";interests:" + interests) +
                             (name.ToString() == string.Empty || name.ToString() == "-1"
                                  ? string.Empty
                                  : ";name:" + name);
            // The parameter string is passed exactly as it was concatenated, with no further
            // trimming.
            JSCore.Api("offers.search", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список входящих откликов на предложения.
        public static void OffersGetInboundResponses(int count, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Both arguments are optional with -1 meaning "omit": count 20 and offset 40 give
            // "count:20;offset:40", and count 20 with offset -1 gives "count:20".
            var parameters = (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : "count:" + count)
                             + (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("offers.getInboundResponses", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список исходящих откликов на предложения.
        public static void OffersGetOutboundResponses(int count, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This is built exactly like OffersGetInboundResponses; only the API method name
            // passed to JSCore differs.
            var parameters = (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : "count:" + count)
                             + (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("offers.getOutboundResponses", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }
       
        //Принимает входящий отклик на предложение.
        public static void OffersAccept(int uid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // uid is always written; being an int, it can never be empty, so there is no skip
            // test.
            var parameters = "uid:" + uid;
            JSCore.Api("offers.accept", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Отклоняет входящий или исходящий отклик на предложение.
        public static void OffersRefuse(string api_id, string sig, string v, int uid, string format, int test_mode, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // api_id, sig, v and uid are written unconditionally and in this order, even when the
            // strings are empty. Only format (when "" or "-1") and test_mode (when -1) can be
            // dropped. For example, test_mode 1 and format "" give
            // "api_id:…;sig:…;v:…;uid:…;test_mode:1".
            var parameters =
                "api_id:" + api_id + ";sig:" + sig + ";v:" + v + ";uid:" + uid +
                (format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format) +
                (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1"
                        ? string.Empty
                        : ";test_mode:" + test_mode);
            JSCore.Api("offers.refuse", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Отмечает отклики на предложения как просмотренные.
        public static void OffersSetResponseViewed(string api_id, string sig, string v, string uids, string format, int test_mode, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This takes the same leading four required keys as OffersRefuse, but with a uids
            // string in place of the int uid; format and test_mode follow the same skip rule.
            var parameters =
                "api_id:" + api_id + ";sig:" + sig + ";v:" + v + ";uids:" + uids +
                (format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format) +
                (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1"
                        ? string.Empty
                        : ";test_mode:" + test_mode);
            JSCore.Api("offers.setResponseViewed", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Удаляет входящие или исходящие отклики на предложения
        public static void OffersDeleteResponses(string api_id, string sig, string v, string uids, string format, int test_mode, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // The parameter string is identical in shape to OffersSetResponseViewed; only the API
            // method name differs.
            var parameters =
                "api_id:" + api_id + ";sig:" + sig + ";v:" + v + ";uids:" + uids +
                (format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format) +
                (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1"
                        ? string.Empty
                        : ";test_mode:" + test_mode);
            JSCore.Api("offers.deleteResponses", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
