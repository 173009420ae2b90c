/*
 * Wraps the questions.* calls. Each method joins its arguments into a ';'-separated "key:value"
 * string and passes it with the API method name and the callback's method name to JSCore.Api.
 * Optional arguments, including the sort and name-case enums, are dropped when their ToString()
 * text is "" or "-1". For an enum, that text is the member name, or the number when no member
 * matches. Ids such as qid, uid and aid are required in the add, edit, delete and answer calls. No
 * method here trims a leading ';'.
 */
using System.Collections.Generic;
using VK.Core;
using System;

namespace VK.VKApi
{
    static internal class VKQuestions
    {
        //Используется для получения существующих вопросов пользователя или группы.
        public static void QuestionsGet(string uids, int qid, QSortType sort, int need_profiles, NameCase name_case, int count, int offset, ResponseCallback callback)
        {
            // The callback name is derived from MethodInfo.ToString(), such as "Void
            // OnQuestions(System.String)": the first five characters are removed and the text is
            // cut at '(', leaving "OnQuestions".
            var methodName = callback.Method.ToString().Remove(0, 5);
            // All seven arguments are optional and are appended in this order. For example, uids
            // "", qid 12, a defined sort member, need_profiles -1 and count 5 give
            // ";qid:12;sort:<member name>;count:5". Casting -1 to QSortType or NameCase has no
            // matching member, so the text is "-1" and the key is dropped.
            var parameters =
                (uids.ToString() == string.Empty || uids.ToString() == "-1" ? string.Empty : "uids:" + uids) +
                (qid.ToString() == string.Empty || qid.ToString() == "-1" ? string.Empty : ";qid:" + qid) +
                (sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort) +
                (need_profiles.ToString() == string.Empty || need_profiles.ToString() == "-1" ? string.Empty : ";need_profiles:" + need_profiles) +
                (name_case.ToString() == string.Empty || name_case.ToString() == "-1" ? string.Empty : ";name_case:" + name_case) +
                (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) +
                (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("questions.get", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Редактирует существующий вопрос.
        public static void QuestionsEdit(int qid, string text, int type, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // qid, text and type are written unconditionally, even when text is empty.
            var parameters = "qid:" + qid + ";text:" + text + ";type:" + type;
            JSCore.Api("questions.edit", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Добавляет новый вопрос.
        public static void QuestionsAdd(string text, int type, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Both values are required, so the string always holds both keys.
            var parameters = "text:" + text + ";type:" + type;
            JSCore.Api("questions.add", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Удаляет существующий вопрос у пользователя или группы.
        public static void QuestionsDelete(int qid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Only qid is sent, with no skip test.
            var parameters = "qid:" + qid;
            JSCore.Api("questions.delete", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Осуществляет поиск вопросов по заданным параметрам.
        public static void QuestionsSearch(string text, QSearchSortType sort, int type, int need_profiles, NameCase name_case, int count, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This has the same skip rules as QuestionsGet, but uses QSearchSortType for sort and adds
            // an int type.
            var parameters = (text.ToString() == string.Empty || text.ToString() == "-1" ? string.Empty : "text:" + text) +
                             (sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort) +
                             (type.ToString() == string.Empty || type.ToString() == "-1" ? string.Empty : ";type:" + type) +
                             (need_profiles.ToString() == string.Empty || need_profiles.ToString() == "-1" ? string.Empty : ";need_profiles:" + need_profiles) +
                             (name_case.ToString() == string.Empty || name_case.ToString() == "-1" ? string.Empty : ";name_case:" + name_case) +
                             (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) +
                             (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("questions.search", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список типов вопросов.
        public static void QuestionsGetTypes(ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This takes no arguments, so an empty parameter string is passed.
            var parameters = string.Empty;
            JSCore.Api("questions.getTypes", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список исходящих вопросов пользователя.
        public static void QuestionsGetOutbound(QSortType sort, int need_profiles, NameCase name_case, int count, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // These are the same five optional keys as in QuestionsGet minus uids and qid. sort
            // comes first without a ';', and any later key keeps its leading ';' even when sort is
            // dropped.
            var parameters = (sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : "sort:" + sort) +
                             (need_profiles.ToString() == string.Empty || need_profiles.ToString() == "-1" ? string.Empty : ";need_profiles:" + need_profiles) +
                             (name_case.ToString() == string.Empty || name_case.ToString() == "-1" ? string.Empty : ";name_case:" + name_case) +
                             (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) +
                             (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("questions.getOutbound", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }


        //Используется для получения ответов на вопрос.
        public static void QuestionsGetAnswers(int qid, ASortType sort, int need_profiles, int count, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // qid is required and always first. The ASortType sort, need_profiles, count and
            // offset are dropped when their text is "-1" (or "" for a string).
            var parameters = "qid:" + qid +
                             (sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort) +
                             (need_profiles.ToString() == string.Empty || need_profiles.ToString() == "-1" ? string.Empty : ";need_profiles:" + need_profiles) +
                             (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) +
                             (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("questions.getAnswers", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Добавляет новый ответ на вопрос.
        public static void QuestionsAddAnswer(int uid, int qid, string text, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // uid, qid and text are all required and written unconditionally.
            var parameters = "uid:" + uid + ";qid:" + qid + ";text:" + text;
            JSCore.Api("questions.addAnswer", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Удаляет существующий ответ на вопрос.
        public static void QuestionsDeleteAnswer(int uid, int aid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Both ids are always written; QuestionsJoinAnswer builds the identical string for a
            // different API method.
            var parameters = "uid:" + uid + ";aid:" + aid;
            JSCore.Api("questions.deleteAnswer", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Присоединяет текущего пользователя к указанному ответу.
        public static void QuestionsJoinAnswer(int uid, int aid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This builds the same "uid:…;aid:…" string as QuestionsDeleteAnswer.
            var parameters = "uid:" + uid + ";aid:" + aid;
            JSCore.Api("questions.joinAnswer", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает информацию о пользователях, проголосовавших за указанный ответ.
        public static void QuestionsGetAnswerVotes(int uid, int aid, ASortType sort, int need_profiles, int count, int offset, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // uid and aid are required. The optional tail follows the same rules and order as
            // QuestionsGetAnswers.
            var parameters = "uid:" + uid + ";aid:" + aid +
                             (sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort) +
                             (need_profiles.ToString() == string.Empty || need_profiles.ToString() == "-1" ? string.Empty : ";need_profiles:" + need_profiles) +
                             (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) +
                             (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            JSCore.Api("questions.getAnswerVotes", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //отмечает определенные ответы как просмотренные.
        public static void QuestionsMarkAsViewed(string aids, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // An aids string that is empty or "-1" leads to an empty parameter string rather than
            // "aids:".
            var parameters = aids.ToString() == string.Empty || aids.ToString() == "-1" ? string.Empty : "aids:" + aids;
            JSCore.Api("questions.markAsViewed", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
