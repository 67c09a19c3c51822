/*
 * Holds downloaded Miiverse posts and indexes them by post ID so that threads can share them.
 * MiiversePostCache stores each post under its postID and replaces any earlier entry with the same
 * ID. It also records the search key of each batch, so PrintStats can report how many posts came
 * from how many distinct keys. One lock on the post dictionary guards both collections.
 */
using System.Collections.Generic;
using System.Text;

namespace WiiUPlugins
{
    public class MiiversePost
    {
        public string postID;
        public string miiNickname;
        public string topic;
        public string bodyText;
        public uint yeahCount;
        public uint commentCount;
        public long osTime;
        public int feeling;
        public bool isSpoiler;
        public byte[] appDataBytes;
        public byte[] postImageBytes;
        public System.IntPtr postPtr;
        public MiiFaceData faceData;

        /// <summary>
        /// True when the face data is missing or flagged invalid.
        /// </summary>
        public bool NeedsFaceData()
        {
            return faceData == null || !faceData.isValid;
        }
    }

    /// <summary>
    /// Downloaded posts by id. Filled from the search thread and read from the main thread, so
    /// every member locks.
    /// </summary>
    public class MiiversePostCache
    {
        readonly Dictionary<string, MiiversePost> _posts = new Dictionary<string, MiiversePost>();
        readonly HashSet<string> _searchKeys = new HashSet<string>();

        public void AddToCache(string searchKey, List<MiiversePost> posts)
        {
            lock (_posts)
            {
                // A null key is counted as the empty string, and a repeated key counts once
                // because the set ignores duplicates.
                _searchKeys.Add(searchKey ?? string.Empty);
                foreach (MiiversePost post in posts)
                {
                    _posts[post.postID] = post;
                }
            }
        }

        public MiiversePost GetPost(string postID)
        {
            lock (_posts)
            {
                MiiversePost post;
                return _posts.TryGetValue(postID, out post) ? post : null;
            }
        }

        public void PrintStats(StringBuilder sb)
        {
            lock (_posts)
            {
                sb.AppendLine("\t Cached posts: " + _posts.Count + " from " + _searchKeys.Count + " search keys");
            }
        }
    }
}
