/*
 * Builds requests for the video.* server methods and passes each one to JSCore.Api with the
 * callback's bare method name. Arguments are joined as "key:value" pairs split by ';', and an
 * optional argument is left out when its text is empty or "-1". Each optional piece after the
 * first carries its own leading ';'. When an optional first field is dropped, the request
 * therefore starts with the next piece's ';'.
 */
using UnityEngine;

namespace VK.VKApi
{
    /// <summary>
    /// Internal, so callers outside this assembly cannot reach these wrappers.
    /// </summary>
    internal static class VKVideo
    {
        #region GetBootFild

        /// <summary>
        /// All five fields are optional, and only -1 removes an int, so 0 is sent. For example,
        /// VideoGet("a", -1, 130, 10, 0) builds "videos:a;width:130;count:10;offset:0".
        /// </summary>
        public static void VideoGet(string videos, int uid, int width, int count, int offset, VK.Core.ResponseCallback callback)
        {
            // Strips the five-character "Void " prefix from the MethodInfo text and cuts at '(' to
            // get the handler name alone.
            string methodName = callback.Method.ToString().Remove(0, 5);
            // If every argument is empty or -1, the request is the empty string. A null videos
            // string throws at ToString.
            string request = (videos.ToString() == string.Empty || videos.ToString() == "-1" ? string.Empty : "videos:" + videos) + (uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : ";uid:" + uid) + (width.ToString() == string.Empty || width.ToString() == "-1" ? string.Empty : ";width:" + width) + (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) + (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            VK.Core.JSCore.Api("video.get", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoEdit(int vid, int oid, string name, string desc, string format, int test_mode, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // vid, oid, name and desc are always written, so an empty name still yields "name:".
            // Only format and test_mode can be dropped.
            string request = "vid:" + vid + ";oid:" + oid + ";name:" + name + ";desc:" + desc + (format.ToString() == string.Empty || format.ToString() == "-1" ? string.Empty : ";format:" + format) + (test_mode.ToString() == string.Empty || test_mode.ToString() == "-1" ? string.Empty : ";test_mode:" + test_mode);
            VK.Core.JSCore.Api("video.edit", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoAdd(int vid, int oid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Has the same two required fields as VideoDelete and differs only in the server
            // method name.
            string request = "vid:" + vid + ";oid:" + oid;
            VK.Core.JSCore.Api("video.add", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoDelete(int vid, int oid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            string request = "vid:" + vid + ";oid:" + oid;
            VK.Core.JSCore.Api("video.delete", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoSearch(string q, SortType sort, int hd, int count, int offset, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // q is always sent. Sort uses the enum member name, and hd -1 drops the hd pair, while
            // hd 1 adds ";hd:1".
            string request = "q:" + q + (sort.ToString() == string.Empty || sort.ToString() == "-1" ? string.Empty : ";sort:" + sort) + (hd.ToString() == string.Empty || hd.ToString() == "-1" ? string.Empty : ";hd:" + hd) + (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count) + (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset);
            VK.Core.JSCore.Api("video.search", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoGetUserVideoS(int uid, int offset, int count, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // uid is optional and comes first. With uid -1, offset 0 and count 20 the request is
            // ";offset:0;count:20".
            string request = (uid.ToString() == string.Empty || uid.ToString() == "-1" ? string.Empty : "uid:" + uid) + (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset) + (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count);
            VK.Core.JSCore.Api("video.getUserVideoS", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoGetComments(int vid, int owner_id, int offset, int count, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // vid is required, while owner_id, offset and count are each dropped at -1.
            string request = "vid:" + vid + (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id) + (offset.ToString() == string.Empty || offset.ToString() == "-1" ? string.Empty : ";offset:" + offset) + (count.ToString() == string.Empty || count.ToString() == "-1" ? string.Empty : ";count:" + count);
            VK.Core.JSCore.Api("video.getComments", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoCreateComment(int vid, int owner_id, string message, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // The optional owner_id sits between the required vid and message, so owner_id -1
            // gives "vid:V;message:M".
            string request = "vid:" + vid + (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : ";owner_id:" + owner_id) + ";message:" + message;
            VK.Core.JSCore.Api("video.createComment", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoEditComment(int owner_id, string cid, string message, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // cid is a string here but an int in VideoDeleteComment. With owner_id -1 the request
            // starts ";cid:".
            string request = (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : "owner_id:" + owner_id) + ";cid:" + cid + ";message:" + message;
            VK.Core.JSCore.Api("video.editComment", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoDeleteComment(int owner_id, int cid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Follows the same owner_id-first pattern as VideoEditComment, and cid is always sent.
            string request = (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : "owner_id:" + owner_id) + ";cid:" + cid;
            VK.Core.JSCore.Api("video.deleteComment", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoGetTags(int owner_id, int vid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // With owner_id 5 and vid 9 the request is "owner_id:5;vid:9". With owner_id -1 it is
            // ";vid:9".
            string request = (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : "owner_id:" + owner_id) + ";vid:" + vid;
            VK.Core.JSCore.Api("video.getTags", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoPutTag(int owner_id, int vid, int uid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // vid and uid are required, and only owner_id is optional.
            string request = (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : "owner_id:" + owner_id) + ";vid:" + vid + ";uid:" + uid;
            VK.Core.JSCore.Api("video.putTag", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoRemoveTag(int owner_id, int vid, int tag_id, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // tag_id is always sent. It follows the optional owner_id and the required vid.
            string request = (owner_id.ToString() == string.Empty || owner_id.ToString() == "-1" ? string.Empty : "owner_id:" + owner_id) + ";vid:" + vid + ";tag_id:" + tag_id;
            VK.Core.JSCore.Api("video.removeTag", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        public static void VideoSave(string name, string description, int gid, VK.Core.ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // All three fields are optional. With name "", description "d" and gid 3 the request
            // is ";description:d;gid:3", and a null name or description throws at ToString.
            string request = (name.ToString() == string.Empty || name.ToString() == "-1" ? string.Empty : "name:" + name) + (description.ToString() == string.Empty || description.ToString() == "-1" ? string.Empty : ";description:" + description) + (gid.ToString() == string.Empty || gid.ToString() == "-1" ? string.Empty : ";gid:" + gid);
            VK.Core.JSCore.Api("video.save", request, methodName.Substring(0, methodName.IndexOf('(')));
        }
        #endregion
    }
}
