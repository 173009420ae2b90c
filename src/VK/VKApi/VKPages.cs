/*
 * Wraps the pages.* calls. Each method turns its arguments into a ';'-joined "key:value" string
 * and hands it, with the API method name and the callback's method name, to JSCore.Api. The pid
 * and gid identifiers are always written. The only optional argument, need_html, is dropped when
 * it is "" or "-1". The callback name is taken from the delegate's MethodInfo text by removing
 * five leading characters and cutting at '('.
 */
using System.Collections.Generic;
using VK.Core;
using System;

namespace VK.VKApi
{
    static internal class VKPages
    {
        //Возвращает код страницы wiki-разметки или его html-отображение.
        public static void PagesGet(string pid, int gid, string need_html, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // pid and gid are always sent; need_html is appended only when it is neither "" nor
            // "-1". For example, pid "main", gid 7 and need_html "1" give
            // "pid:main;gid:7;need_html:1".
            var parameters = "pid:" + pid + ";gid:" + gid +
                             (need_html.ToString() == string.Empty || need_html.ToString() == "-1"
                                  ? string.Empty
                                  : ";need_html:" + need_html);
            JSCore.Api("pages.get", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //редактирует страницу wiki-разметки.
        public static void PagesSave(string pid, int gid, string Text, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // All three values are written unconditionally. The text goes in under the key "Text"
            // with a capital T, exactly as spelled here.
            var parameters = "pid:" + pid + ";gid:" + gid + ";Text:" + Text;
            JSCore.Api("pages.save", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Изменяет настройки доступа к странице.
        public static void PagesSaveAccess(int pid, int gid, PagePrivacy view, PagePrivacy edit, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // PagePrivacy values are written through enum ToString(), so the member name is sent, not
            // its number.
            var parameters = "pid:" + pid + ";gid:" + gid + ";view:" + view + ";edit:" + edit;
            JSCore.Api("pages.saveAccess", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает код версии страницы wiki-разметки или его html-отображение.
        public static void PagesGetVersion(string hid, int gid, string need_html, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // This follows the same pattern as PagesGet, with a version id hid in place of pid.
            var parameters = "hid:" + hid + ";gid:" + gid +
                             (need_html.ToString() == string.Empty || need_html.ToString() == "-1"
                                  ? string.Empty
                                  : ";need_html:" + need_html);
            JSCore.Api("pages.getVersion", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает историю изменений страницы wiki-разметки.
        public static void PagesGetHistory(int pid, int gid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // Both ids are ints and always written, so the string is never empty.
            var parameters = "pid:" + pid + ";gid:" + gid;
            JSCore.Api("pages.getHistory", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }

        //Возвращает список страниц сообщества.
        public static void PagesGetTitles(int gid, ResponseCallback callback)
        {
            var methodName = callback.Method.ToString().Remove(0, 5);
            // gid is the only argument, so the result is always "gid:" followed by the number.
            var parameters = "gid:" + gid;
            JSCore.Api("pages.getTitles", parameters, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
