/*
 * Reuses a single shared PostParameters object for every post. Callers should set fields only
 * after calling Instance(), because that call wipes them. Until the caller changes it, the
 * body-length limit is 255.
 */
using UnityEngine;

namespace WiiUPlugins
{
    /// <summary>
    /// The one post being composed; Instance() clears what the previous post set.
    /// </summary>
    public class PostParameters
    {
        static PostParameters s_instance;

        public string text;
        public string topic;
        public string[] searchKeys;
        public byte[] appData;
        public int maxBodyLength;
        Texture2D _screenshot;

        public static PostParameters Instance()
        {
            if (s_instance == null)
            {
                s_instance = new PostParameters();
            }
            s_instance.text = string.Empty;
            s_instance.topic = string.Empty;
            s_instance.searchKeys = null;
            s_instance.appData = null;
            s_instance.maxBodyLength = 255;
            s_instance._screenshot = null;
            return s_instance;
        }

        /// <summary>
        /// Only the reference is stored; the texture is not encoded or changed here.
        /// </summary>
        public void AttachScreenshot(Texture2D screenshot)
        {
            _screenshot = screenshot;
        }

        public Texture2D GetAttachedScreenshot()
        {
            return _screenshot;
        }
    }
}
