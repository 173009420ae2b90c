using System;
using VK.Core;

namespace VK.VKApi
{
    public static class VKWall
    {
        /// <summary>
        /// This function receives a link to download a photo to the personal wall
        /// </summary>
        /// <param name="callback">Method will be called after receiving the server response</param>
        public static void GetPhotoUploadServer(ResponseCallback callback)
        {
            // No parameters are taken, so the request is empty and only the callback name, derived
            // as elsewhere, is sent.
            string methodName = callback.Method.ToString().Remove(0, 5);
            JSCore.Api("photos.getWallUploadServer", string.Empty, methodName.Substring(0, methodName.IndexOf('(')));
        }

        /// <summary>
        /// This function saves a photo to your personal wall
        /// </summary>
        /// <param name="uid">VKontakte user ID</param>
        /// <param name="server">Server</param>
        /// <param name="photo">Photo</param>
        /// <param name="hash">Hash</param>
        /// <param name="callback">Method will be called after receiving the server response</param>
        public static void SaveWallPhoto(int uid, int server, string photo, string hash, ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // None of the four fields is optional. An empty photo or hash still sends its key with
            // no value.
            string request = "uid:" + uid + ";server:" + server + ";photo:" + photo + ";hash:" + hash;
            JSCore.Api("photos.saveWallPhoto", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        /// <summary>
        /// Sends a message to your wall with the specified owner ID
        /// </summary>
        /// <param name="owner_id">User or community owner's ID</param>
        /// <param name="message">Message</param>
        /// <param name="callback">Method will be called after receiving the server response</param>
        public static void Post(int owner_id, string message, ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // An empty message sends no message field; a single space is appended instead, e.g.
            // "owner_id:7 ". A null message is not equal to empty and goes out as ";message:" with
            // no text.
            string request = "owner_id:" + owner_id + (message == string.Empty ? " " : ";message:" + message);
            JSCore.Api("wall.post", request, methodName.Substring(0, methodName.IndexOf('(')));
        }

        /// <summary>
        /// Sends a message to your wall with the specified owner ID with image
        /// </summary>
        /// <param name="owner_id">User or community owner's ID</param>
        /// <param name="message">Message</param>
        /// <param name="photo_id">Photo ID</param>
        /// <param name="callback">Method will be called after receiving the server response</param>
        public static void PostWithImage(int owner_id, string message, string photo_id, ResponseCallback callback)
        {
            string methodName = callback.Method.ToString().Remove(0, 5);
            // Unlike Post, message is always sent, even when empty, and photo_id goes out as
            // attachments.
            string request = "owner_id:" + owner_id + ";message:" + message + ";attachments:" + photo_id;
            JSCore.Api("wall.post", request, methodName.Substring(0, methodName.IndexOf('(')));
        }
    }
}
