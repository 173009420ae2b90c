/*
 * Wraps the photos.* calls as public static methods that each build a ';'-joined "key:value"
 * parameter string and call JSCore.Api with the API method name, that string and the callback's
 * method name. Unlike the other wrappers, the optional tests here compare values directly. Strings
 * are checked only against string.Empty, ints against -1, Privacy against Privacy.Default, and a
 * bool adds "save_big:1" only when true. The upload-related calls (GetUploadServer then Save,
 * GetProfileUploadServer then SaveProfilePhoto) are independent methods here, and no state links
 * them.
 */
using VK.Core;

namespace VK.VKApi
{
    public static class VKPhotos
    {
        //Возвращает список альбомов пользователя.
        public static void GetAlbums(int uid, string aids, ResponseCallback callback)
        {
            // The callback name comes from MethodInfo.ToString(), such as "Void
            // OnAlbums(System.String)". Dropping five characters and cutting at '(' leaves
            // "OnAlbums".
            var methodName = callback.Method.ToString().Remove(0, 5);
            // uid is always written. aids is dropped only when it is exactly empty; unlike the
            // other wrappers, a "-1" string is sent as it is.
            var parameters = "uid:" + uid + (aids == string.Empty ? string.Empty : ";aids:" + aids);
            JSCore.Api("photos.getAlbums", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список фотографий в альбоме.
        public static void Get(int uid, int aid, string pids, int limit, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // uid and aid are required, and pids, limit and offset are optional. For example, uid
            // 5, aid 3, pids "", limit 50 and offset -1 give "uid:5;aid:3;limit:50".
            var parameters = "uid:" + uid + ";aid:" + aid +
                             (pids == string.Empty ? string.Empty : ";pids:" + pids) +
                             (limit == -1 ? string.Empty : ";limit:" + limit) +
                             (offset == -1 ? string.Empty : ";offset:" + offset);
            JSCore.Api("photos.get", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает информацию о фотографиях по их идентификаторам.
        public static void GetById(string photos, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // If photos is empty, an empty parameter string is sent rather than "photos:".
            var parameters = photos == string.Empty ? string.Empty : "photos:" + photos;
            JSCore.Api("photos.getById", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //создает пустой альбом для фотографий текущего пользователя.
        public static void CreateAlbum(string title, Privacy privacy, Privacy comment_privacy, string description, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // The privacy values are written with enum ToString(), so the member name is sent, or
            // the number when no member matches. Passing Privacy.Default leaves the key out
            // entirely, and an empty description is likewise dropped. title is always written.
            var parameters = "title:" + title +
                (privacy == Privacy.Default ? string.Empty : ";privacy:" + privacy.ToString()) +
                (comment_privacy == Privacy.Default ? string.Empty : ";comment_privacy:" + comment_privacy.ToString()) +
                (description == string.Empty ? string.Empty : ";description:" + description);
            JSCore.Api("photos.createAlbum", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //редактирует данные альбома с фотографиями пользователя
        public static void EditAlbum(int aid, string title, Privacy privacy, Privacy comment_privacy, string description, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This follows the same rules as CreateAlbum, with aid prepended as a required key.
            var parameters = "aid:" + aid + ";title:" + title +
                             (privacy == Privacy.Default ? string.Empty : ";privacy:" + privacy.ToString()) +
                             (comment_privacy == Privacy.Default ? string.Empty : ";comment_privacy:" + comment_privacy.ToString()) +
                             (description == string.Empty ? string.Empty : ";description:" + description);
            JSCore.Api("photos.editAlbum", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает адрес сервера для загрузки фотографий пользователя.
        public static void GetUploadServer(int aid, int gid, bool save_big, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // gid is skipped at -1. save_big is a bool that maps to ";save_big:1" when true and to
            // nothing when false, so false is never sent explicitly. For example, aid 4, gid -1
            // and true give "aid:4;save_big:1".
            var parameters = "aid:" + aid + (gid == -1 ? string.Empty : ";gid:" + gid) +
                             (save_big ? ";save_big:1" : string.Empty);
            JSCore.Api("photos.getUploadServer", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Сохраняет фотографии после успешной загрузки
        public static void Save(string aid, string server, string photos_list, string hash, int gid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // The four string values are required and written even if empty; only gid is optional,
            // with -1 meaning "omit".
            var parameters = "aid:" + aid + ";server:" + server + ";photos_list:" + photos_list + ";hash:" + hash + (gid == -1 ? string.Empty : ";gid:" + gid);
            JSCore.Api("photos.save", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает адрес сервера для загрузки фотографии профиля пользователя.
        public static void GetProfileUploadServer(ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // The call takes no arguments, so string.Empty is passed directly as the parameter
            // string.
            JSCore.Api("photos.getProfileUploadServer", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Сохраняет фотографию профиля пользователя после успешной загрузки на сервер.
        public static void SaveProfilePhoto(string server, string photo, string hash, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // All three values are written unconditionally and in this order.
            var parameters = "server:" + server + ";photo:" + photo + ";hash:" + hash;
            JSCore.Api("photos.saveProfilePhoto", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Редактирует название фотографии
        public static void Edit(int uid, int pid, string caption, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // caption is optional: an empty caption leaves only "uid:…;pid:…".
            var parameters = "uid:" + uid + ";pid:" + pid + (caption == string.Empty ? string.Empty : ";caption:" + caption);
            JSCore.Api("photos.edit", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Перемещает фотографию в другой альбом.
        public static void Move(int pid, int target_aid, int oid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // oid is the only optional key here, and it is dropped at -1.
            var parameters = "pid:" + pid + ";target_aid:" + target_aid + (oid == -1 ? string.Empty : ";oid:" + oid);
            JSCore.Api("photos.move", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Делает фотографию обложкой альбома.
        public static void MakeCover(int pid, int aid, int oid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This has the same shape as Move: two required ids, with oid dropped at -1.
            var parameters = "pid:" + pid + ";aid:" + aid + (oid == -1 ? string.Empty : ";oid:" + oid);
            JSCore.Api("photos.makeCover", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Перемещает альбом в список перед или после другого альбома.
        public static void ReorderAlbums(int aid, int before, int after, int oid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // before and after are both always written, including -1, so the caller must supply
            // both; only oid is skipped at -1.
            var parameters = "aid:" + aid + ";before:" + before + ";after:" + after + (oid == -1 ? string.Empty : ";oid:" + oid);
            JSCore.Api("photos.reorderAlbums", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Перемещает фотографию в списке перед или после другой фотографии.
        public static void ReorderPhotos(int pid, int before, int after, int oid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // The parameters match ReorderAlbums, with pid in place of aid.
            var parameters = "pid:" + pid + ";before:" + before + ";after:" + after + (oid == -1 ? string.Empty : ";oid:" + oid);
            JSCore.Api("photos.reorderPhotos", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
