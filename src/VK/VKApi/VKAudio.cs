using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	/// <summary>
	/// These wrappers use the same "name:value" format and skip values whose text is empty or "-1".
	/// </summary>
	internal static class VKAudio
	{
		/**
         * AudioGet (API-метод)
         * Метод audio.get возвращает список аудиозаписей пользователя или сообщества. См. страницу по методу audio.get портала разработчиков VK.
         * https://vk.com/dev/audio.get
        */
		public static void AudioGet(int uid, int gid, string aids, int need_user, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Each parameter is optional. For example, uid 7 with gid -1, aids "" and need_user 1
			// gives "uid:7;need_user:1".
			var send = $"{(uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : "uid:" + uid)}"
			           +$"{(gid.ToString() == string.Empty || gid.ToString() == "-1" ? string.Empty : ";gid:" + gid)}"
			           +$"{(aids.ToString() == string.Empty || aids.ToString() == "-1" ? string.Empty : ";aids:" + aids)}"
			           +$"{(need_user.ToString() == string.Empty || need_user.ToString() == "-1" ? string.Empty : ";need_user:" + need_user)}";
			JSCore.Api("audio.get", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioGetById (API-метод)
         * Метод audio.getById возвращает информацию об аудиозаписях по переданным id. См. страницу по методу audio.getById портала разработчиков VK.
         * https://vk.com/dev/audio.getById
        */
		public static void AudioGetById(string audios, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// An empty or "-1" audios string sends an empty parameter string. audios must not be
			// null.
			var send = $"{(audios.ToString() == string.Empty || audios.ToString() == "-1" ? string.Empty : "audios:" + audios)}";
			JSCore.Api("audio.getById", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioGetLyrics (API-метод)
         * Метод audio.getLyrics возвращает текст аудиозаписи по переданному id.
         * Возвращаемые данные: lyrics_id — идентификатор текста, text — текст аудиозаписи.
         * https://vk.com/dev/audio.getLyrics
        */
		public static void AudioGetLyrics(string lyrics_id, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// lyrics_id is a string and is omitted when it is empty or "-1".
			var send = $"{(lyrics_id.ToString() == string.Empty || lyrics_id.ToString() == "-1" ? string.Empty : "lyrics_id:" + lyrics_id)}";
			JSCore.Api("audio.getLyrics", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioGetUploadServer (API-метод)
         * Метод audio.getUploadServer возвращает данные, необходимые для сохранения сохранения аудиофайла на сервере.
         * Требуемые полномочия: audio
         * Требуемые параметры: api_id, sig, v
         * https://vk.com/dev/audio.getUploadServer
        */
		public static void AudioGetUploadServer(ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// No parameters are sent for this call.
			var send = string.Empty;
			JSCore.Api("audio.getUploadServer", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioSave (API-метод)
         * Метод audio.save сохраняет загруженный аудиофайл на сервер.
         * https://vk.com/dev/audio.save
        */
		public static void AudioSave(string server, string audio, string hash, string artist, string title, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// server, audio and hash are always sent. artist and title are appended only when they
			// are neither empty nor "-1", and none of these five may be null.
			var send = $"server:{server};audio:{audio};hash:{hash}"
			           +$"{(artist.ToString() == string.Empty || artist.ToString() == "-1" ? string.Empty : ";artist:" + artist)}"
			           +$"{(title.ToString() == string.Empty || title.ToString() == "-1" ? string.Empty : ";title:" + title)}";
			JSCore.Api("audio.save", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioSearch (API-метод)
         * Метод audio.search возвращает результаты поиска по аудиозаписям.
         * https://vk.com/dev/audio.search
        */
		public static void AudioSearch(string q, SortType sort, string lyrics, int count, int offset, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// q is always sent. sort goes in by its enum name. lyrics, count and offset are
			// dropped when their text is empty or "-1".
			var send = $"q:{q}"
			           +$"{(sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort)}"
			           +$"{(lyrics.ToString() == string.Empty || lyrics.ToString() == "-1" ? string.Empty : ";lyrics:" + lyrics)}"
			           +$"{(count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count)}"
			           +$"{(offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset)}";
			JSCore.Api("audio.search", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioAdd (API-метод)
         * Метод audio.add добавляет аудиозапись на страницу пользователя или группы.
         * https://vk.com/dev/audio.add
        */
		public static void AudioAdd(string api_id, string sig, string v, int aid, int oid ,int gid, string format, int test_mode, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// api_id, sig, v, aid and oid are always sent. gid, format and test_mode are optional
			// and are skipped at -1 or when empty.
			var send = $"api_id:{api_id};sig:{sig};v:{v};aid:{aid};oid:{oid}"
			           +$"{(gid.ToString() == string.Empty || gid.ToString() == "-1" ? string.Empty : ";gid:" + gid)}"
			           +$"{(format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format)}"
			           +$"{(test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode)}";
			JSCore.Api("audio.add", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioDelete (API-метод)
         * Метод audio.delete удаляет аудиозапись со страницы пользователя или группы.
         * https://vk.com/dev/audio.delete
        */
		public static void AudioDelete(int aid,int oid, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Both ids are always sent, including -1.
			var send = $"aid:{aid};oid:{oid}";
			JSCore.Api("audio.delete", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioEdit (API-метод)
         * Метод audio.edit позволяет отредактировать данные аудиозаписи на странице пользователя или группы.
         * https://vk.com/dev/audio.edit
        */
		public static void AudioEdit(int aid, int oid, string artist, string title, string text, int no_search, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Every field is sent unconditionally, so empty strings go out as empty values. The
			// strings must not be null.
			var send = $"aid:{aid};oid:{oid};artist:{artist};title:{title};text:{text};no_search:{no_search}";
			JSCore.Api("audio.edit", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioRestore (API-метод)
         * Метод audio.restore восстанавливает аудиозапись, ранее удаленную с помощью метода audio.delete.
         * https://vk.com/dev/audio.restore
        */
		public static void AudioRestore(int aid, int oid, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// aid is always sent, while oid is left out when it is -1.
			var send = $"aid:{aid}"
			           +$"{(oid.ToString() == string.Empty || oid.ToString() == "-1" ? string.Empty : ";oid:" + oid)}";
			JSCore.Api("audio.restore", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * AudioReorder (API-метод)
         * Метод audio.reorder позволяет поменять местами аудиозаписи в списке аудиозаписей пользователя или группы.
         * https://vk.com/dev/audio.reorder
        */
		public static void AudioReorder(string api_id, string sig, string v,int aid,int oid, int after, int before, string format, int test_mode, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// after and before are always sent, even at -1, while oid, format and test_mode are
			// optional. The order of the fields follows the concatenation.
			var send = $"api_id:{api_id};sig:{sig};v:{v};aid:{aid}"
			           +$"{(oid.ToString() == string.Empty || oid.ToString() == "-1" ? string.Empty : ";oid:" + oid)}"
			           +$";after:{after};before:{before}"
			           +$"{(format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format)}"
			           +$"{(test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode)}";
			JSCore.Api("audio.reorder", send, back.Substring(0, back.IndexOf('(')));
		}

	}
}
