namespace WiiUPlugins
{
    /// <summary>
    /// A pooled search request; each CheckOut gives it a new ID and clears the previous search.
    /// </summary>
    public class SearchParameters : PoolableObject
    {
        static int s_nextID = 0;

        public int ID;
        public string searchKey;
        public int postsToDownload;
        public bool includeSpoilers;

        public void CheckOut()
        {
            ID = System.Threading.Interlocked.Increment(ref s_nextID);
            searchKey = string.Empty;
            postsToDownload = 0;
            includeSpoilers = false;
        }

        public void CheckIn()
        {
        }

        public override string ToString()
        {
            return "search " + ID + " key '" + searchKey + "' posts " + postsToDownload + (includeSpoilers ? " with spoilers" : string.Empty);
        }
    }
}
