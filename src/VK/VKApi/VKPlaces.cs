/*
 * Wraps the places.* calls. Each builds a ';'-joined "key:value" string and calls JSCore.Api with
 * the API method name, that string and the callback's method name. Optional arguments are dropped
 * when their ToString() text is "" or "-1". Coordinates are ints, and two methods
 * (PlacesGetCheckins and PlacesGetCountries), where every argument is optional, strip a leading
 * ';' so the string never starts with a separator. The callback name is the delegate method's text
 * with five leading characters removed and cut at '('.
 */
using System.Collections.Generic;
using VK.Core;

namespace VK.VKApi
{
    static internal class VKPlaces
    {
        //Используется для добавления новых мест.
        public static void PlacesAdd(string title, int latitude, int longitude, int type, int country, int city, string address, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // title, latitude, longitude and type are always sent. country and city are dropped at
            // -1, and address is dropped when it is "" or "-1". For example, country -1, city 2
            // and address "" give "…;type:1;city:2".
            var parameters =
                "title:" + title + ";latitude:" + latitude + ";longitude:" + longitude + ";type:" + type
                + (country.ToString() == string.Empty || country.ToString() == "-1" ? string.Empty : ";country:" + country)
                + (city.ToString() == string.Empty || city.ToString() == "-1" ? string.Empty : ";city:" + city)
                + (address.ToString() == string.Empty || address.ToString() == "-1" ? string.Empty : ";address:" + address);
            JSCore.Api("places.add", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает информацию о местах по их идентификаторам.
        public static void PlacesGetById(string places, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // An empty or "-1" places string sends no parameters rather than "places:".
            var parameters = places.ToString() == string.Empty || places.ToString() == "-1" ? string.Empty : "places:" + places;
            JSCore.Api("places.getById", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Ищет места удовлетворяющие заданным параметрам.
        public static void PlacesSearch(int latitude, int longitude, string q, RadiusType radius, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // radius is a RadiusType enum whose ToString() is its member name, or its number when
            // no member matches, so casting -1 to RadiusType drops the key. q is dropped when it
            // is "" or "-1".
            var parameters = "latitude:" + latitude + ";longitude:" + longitude
                + (q.ToString() == string.Empty || q.ToString() == "-1" ? string.Empty : ";q:" + q)
                + (radius.ToString() == string.Empty || radius.ToString() == "-1" ? string.Empty : ";radius:" + radius);
            JSCore.Api("places.search", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //отмечает пользователя в указанном маркере
        public static void PlacesCheckin(int place_id, string text, int latitude, int longitude, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // place_id is required. text, latitude and longitude are optional, and because -1 is
            // the "omit" marker, a coordinate of exactly -1 cannot be sent.
            var parameters = "place_id:" + place_id
                              + (text.ToString() == string.Empty || text.ToString() == "-1" ? string.Empty : ";text:" + text)
                              + (latitude.ToString() == string.Empty || latitude.ToString() == "-1" ? string.Empty : ";latitude:" + latitude)
                              + (longitude.ToString() == string.Empty || longitude.ToString() == "-1" ? string.Empty : ";longitude:" + longitude);
            JSCore.Api("places.checkin", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список меток, поставленных друзьями пользователя.
        public static void PlacesGetCheckins(int latitude, int longitude, string place, int uid, int offset, int count, string timestamp, string friends_only, string need_places, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Every argument is optional, so any of them may end up first. Latitude is the only
            // piece written without a leading ';'.
            var parameters =
                (latitude.ToString() == string.Empty || latitude.ToString() == "-1"
                    ? string.Empty
                    : "latitude:" + latitude) +
                (longitude.ToString() == string.Empty || longitude.ToString() == "-1"
                    ? string.Empty
                    : ";longitude:" + longitude) +
                (place.ToString() == string.Empty || place.ToString() == "-1" ? string.Empty : ";place:" + place) +
                (uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : ";uid:" + uid) +
                (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset) +
                (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) +
                (timestamp.ToString() == string.Empty || timestamp.ToString() == "-1"
                    ? string.Empty
                    : ";timestamp:" + timestamp) +
                (friends_only.ToString() == string.Empty || friends_only.ToString() == "-1"
                    ? string.Empty
                    : ";friends_only:" + friends_only) +
                (need_places.ToString() == string.Empty || need_places.ToString() == "-1"
                    ? string.Empty
                    : ";need_places:" + need_places);
            // TrimStart(';') removes the separator left at the front when latitude is omitted. For
            // example, latitude -1, longitude -1 and uid 5 build ";uid:5", which becomes "uid:5".
            JSCore.Api("places.getCheckins", parameters.TrimStart(';'), methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список типов мест. 
        public static void PlacesGetTypes(ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            var parameters = string.Empty;
            JSCore.Api("places.getTypes", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список стран. 
        public static void PlacesGetCountries(string need_full, string code, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Both arguments are optional; if need_full is "" or "-1" the string starts with
            // ";code:…".
            var parameters = (need_full.ToString() == string.Empty || need_full.ToString() == "-1" ? string.Empty : "need_full:" + need_full)
                             + (code.ToString() == string.Empty || code.ToString() == "-1" ? string.Empty : ";code:" + code);
            // The leading ';' is trimmed here for the same reason as in PlacesGetCheckins, so code
            // "ab" alone becomes "code:ab".
            JSCore.Api("places.getCountries", parameters.TrimStart(';'), methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список городов. 
        public static void PlacesGetCities(int country, string q, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // country is always written; only q can be dropped.
            var parameters = "country:" + country
                             + (q.ToString() == string.Empty || q.ToString() == "-1" ? string.Empty : ";q:" + q);
            JSCore.Api("places.getCities", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает страну по ее идентификатору.
        public static void PlacesGetCountryById(string cids, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // cids is written with no skip test, so an empty string sends "cids:".
            var parameters = "cids:" + cids;
            JSCore.Api("places.getCountryById", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает город по его идентификатору.
        public static void PlacesGetCityById(string cids, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This is the same as PlacesGetCountryById apart from the API method name.
            var parameters = "cids:" + cids;
            JSCore.Api("places.getCityById", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
