using System.Collections.Generic;
using UnityEngine;
using VK.Core;
namespace VK.VKApi
{
	/// <summary>
	/// These note wrappers drop optional values whose text is empty or "-1". They put enums in by
	/// their names.
	/// </summary>
	internal static class VKNotes
	{
		/**
         * NotesGet (API-метод)
         * Метод notes.get возвращает список заметок, созданных пользователем
         * https://vk.com/dev/notes.get
        */
		public static void NotesGet(int uid, string nids, NSortType sort, int count, int offset, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// All fields are optional. For example, only count 5 set gives "count:5". If uid is -1
			// but nids is set, the string starts with ';'.
			var send = $"{(uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : "uid:" + uid)}"
			           +$"{(nids.ToString() == string.Empty || nids.ToString() == "-1" ? string.Empty : ";nids:" + nids)}"
			           +$"{(sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort)}"
			           +$"{(count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count)}"
			           +$"{(offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset)}";
			JSCore.Api("notes.get", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesGetById (API-метод)
         * Метод notes.getById позволяет получить заметку по её id
         * https://vk.com/dev/notes.getById
        */
		public static void NotesGetById(int nid, int owner_id, string need_wiki, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// nid is always sent. owner_id and need_wiki are optional, and need_wiki must not be
			// null.
			var send = $"nid:{nid}"
			           +$"{(owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id)}"
			           +$"{(need_wiki.ToString() == string.Empty || need_wiki.ToString() == "-1" ? string.Empty : ";need_wiki:" + need_wiki)}";
			JSCore.Api("notes.getById", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesGetFriendsNotes (API-метод)
         * Метод notes.getFriendsNotes возвращает заметки друзей текущего пользователя.
         * https://vk.com/dev/notes.getFriendsNotes
         * Использование:
         * NotesGetFriendsNotes(5, -1, new ResponseCallback(this.Response));
        */
		public static void NotesGetFriendsNotes(int count, int offset, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Sample call from the header: count 5 and offset -1 give "count:5".
			var send = $"{(count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : "count:" + count)}"
			           +$"{(offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset)}";
			JSCore.Api("notes.getFriendsNotes", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesAdd (API-метод)
         * Метод notes.add позволяет создать новую заметку.
         * https://vk.com/dev/notes.add
        */
		public static void NotesAdd(string title, string text, Privacy privacy, Privacy comment_privacy, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// title and text are always sent. The privacy enums are appended by name unless their
			// name is "-1".
			var send = $"title:{title};text:{text}"
			           +$"{(privacy.ToString() == string.Empty || privacy.ToString() == "-1" ? string.Empty : ";privacy:" + privacy)}"
			           +$"{(comment_privacy.ToString() == string.Empty || comment_privacy.ToString() == "-1" ? string.Empty : ";comment_privacy:" + comment_privacy)}";
			JSCore.Api("notes.add", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesEdit (API-метод)
         * Метод notes.edit позволяет отредактировать заметку пользователя.
         * https://vk.com/dev/notes.edit
        */
		public static void NotesEdit(int nid, string title , string text, Privacy privacy, Privacy comment_privacy, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Same layout as NotesAdd, with nid placed first.
			var send = $"nid:{nid};title:{title};text:{text}"
			           +$"{(privacy.ToString() == string.Empty || privacy.ToString() == "-1" ? string.Empty : ";privacy:" + privacy)}"
			           +$"{(comment_privacy.ToString() == string.Empty || comment_privacy.ToString() == "-1" ? string.Empty : ";comment_privacy:" + comment_privacy)}";
			JSCore.Api("notes.edit", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesDelete (API-метод)
         * Метод позволяет удалить заметку пользователя.
         * https://vk.com/dev/notes.delete
        */
		public static void NotesDelete(int nid,ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Only nid is sent.
			var send = $"nid:{nid}";
			JSCore.Api("notes.delete", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesGetComments (API-метод)
         * Метод notes.getComments позволяет получить список комментариев к заметке. Для получения списка комментариев к заметке могут быть переданы параметры sort (сортировка), offset (смещение), count (количество).
         * https://vk.com/dev/notes.getComments
        */
		public static void NotesGetComments(int nid, int owner_id, NCSortType sort, int count, int offset, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// nid is always sent. owner_id, sort, count and offset are optional, and sort is
			// written by its enum name.
			var send = $"nid:{nid}"
			           +$"{(owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id)}"
			           +$"{(sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort)}"
			           +$"{(count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count)}"
			           +$"{(offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset)}";
			JSCore.Api("notes.getComments", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesCreateComment (API-метод)
         * Метод notes.createComment позволяет создать новый комментарий к заметке. Для добавления комментария необходимо передать id заметки, id ее владельца, а также текст комментария и id пользователя, в ответ на комментарий которого добавляется комментарий (если нужно).
         * https://vk.com/dev/notes.createComment
        */
		public static void NotesCreateComment(int nid, int owner_id, int reply_to, string message, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// message is always sent and stays last, after the optional owner_id and reply_to.
			var send = $"nid:{nid}"
			           +$"{(owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id)}"
			           +$"{(reply_to.ToString() == string.Empty || reply_to.ToString() == "-1" ? string.Empty : ";reply_to:" + reply_to)}"
			           +$";message:{message}";
			JSCore.Api("notes.createComment", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesEditComment (API-метод)
         * Метод notes.editComment позволяет отредактировать существующий комментарий к заметке.
         * https://vk.com/dev/notes.editComment
        */
		public static void NotesEditComment(string cid, int owner_id, string message, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// cid and message are always sent. owner_id is inserted between them unless it is -1.
			var send = $"cid:{cid}"
			           +$"{(owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id)};message:{message}";
			JSCore.Api("notes.editComment", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesDeleteComment (API-метод)
         * Метод notes.deleteComment позволяет удалить комментарий к заметке. Удалить комментарий может как его автор, так и владелец заметки. Комментарии можно восстанавливать в течение 24 часов после удаления. Для удаления комментария необходимо знать только его id. 
         * https://vk.com/dev/notes.deleteComment
        */
		public static void NotesDeleteComment(string cid, int owner_id, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// cid is always sent and must not be null. owner_id is dropped at -1.
			var send = $"cid:{cid}"
			           +$"{(owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id)}";
			JSCore.Api("notes.deleteComment", send, back.Substring(0, back.IndexOf('(')));
		}
		/**
         * NotesRestoreComment (API-метод)
         * Метод notes.restoreComment позволяет восстановить удаленный комментарий к заметке. Удалить можно только те комментарии, которые были добавлены не более 24 часов назад. Для восстановления комментария необходимо знать только его id.
         * https://vk.com/dev/notes.restoreComment
        */
		public static void NotesRestoreComment(string cid, int owner_id, ResponseCallback callback)
		{
			//Достаём имя отправляемое метода для ответа
			var back = callback.Method.ToString().Remove(0, 5);
			// Same layout as NotesDeleteComment.
			var send = $"cid:{cid}"
			           +$"{(owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id)}";
			JSCore.Api("notes.restoreComment", send, back.Substring(0, back.IndexOf('(')));
		}
	}
}
