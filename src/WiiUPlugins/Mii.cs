/*
 * Queues Mii face data and renders the faces one at a time through MiiBridge, raising
 * OnMiiFaceReady with each finished face. Entries are pooled MiiFaceData objects, filled either
 * from a post pointer or from the main account. Queuing returns the entry's uniqueID, which is
 * later copied onto the RenderedMiiFace so listeners can match results to requests. Update
 * alternates between two states: when idle it takes the oldest entry and starts a render; while
 * rendering it polls until the face is ready, reads it back and returns the data to the pool.
 * Create must run before Get returns anything but null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WiiUPlugins
{
    public class Mii : MonoBehaviour
    {
        public event System.Action<RenderedMiiFace> OnMiiFaceReady;

        static Mii s_instance;
        /// <summary>
        /// Each call makes a new GameObject and replaces the stored instance.
        /// </summary>
        public static void Create()
        {
            GameObject go = new GameObject("__Mii__");
            s_instance = go.AddComponent<Mii>();            
        }

        public static Mii Get()
        {
            return s_instance;
        }

        /// <summary>
        /// Only posts that report NeedsFaceData and carry a non-zero postPtr are filled. Data that
        /// fails to fill goes straight back to the pool, leaving the post unchanged.
        /// </summary>
        public void FillInMiiFaceData(List<MiiversePost> posts)
        {
            for(int i = 0; posts != null && i < posts.Count; ++i)
            {
                if (!posts[i].NeedsFaceData())
                {
                    Debug.Log("Post already has face data, skipping");
                    continue;
                }

                System.IntPtr postPtr = posts[i].postPtr;
                if(postPtr != System.IntPtr.Zero)
                {
                    MiiFaceData data = ThreadSafeObjectPool<MiiFaceData>.Instance().CheckOut(string.Empty);
                    data.feeling = posts[i].feeling;
                    MiiBridge.FillInFaceDataFromPostPtr(data, postPtr);
                    if (data.isValid)
                    {
                        posts[i].faceData = data;
                    }
                    else
                    {
                        ThreadSafeObjectPool<MiiFaceData>.Instance().CheckIn(data);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 on other platforms or when the main account's data is not valid; the queue is
        /// locked while the entry is added.
        /// </summary>
        public int AsynchRenderMainAccountMiiFace()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                MiiFaceData data = ThreadSafeObjectPool<MiiFaceData>.Instance().CheckOut(string.Empty);
                MiiBridge.GetMainAccountMiiData(data);
                if (data.isValid)
                {
                    lock (_miiFaces)
                    {
                        _miiFaces.Add(data);
                    }
                    return data.uniqueID;
                }
                else
                {
                    ThreadSafeObjectPool<MiiFaceData>.Instance().CheckIn(data);
                }
            }                    
            return -1;
        }

        /// <summary>
        /// Only valid data is queued; invalid data is neither queued nor returned to the pool here.
        /// </summary>
        public int AsynchRenderMiiFaceDataFromPointer(MiiFaceData data)
        {
            if(data.isValid)
            {
                lock (_miiFaces)
                {
                    _miiFaces.Add(data);
                }
                return data.uniqueID;
            }
            return -1;
        }

        /// <summary>
        /// True from the frame StartRenderingMiiFace is called until IsMiiFaceReady reports
        /// completion, so only one face is rendered at a time.
        /// </summary>
        bool _renderingFace;
        MiiFaceData _currentData;        
        List<MiiFaceData> _miiFaces = new List<MiiFaceData>();
        
        void Update()
        {            
            if (_renderingFace)
            {
                //call into the mii dll to see how much data onto the gpu we've pushed
                if (MiiBridge.IsMiiFaceReady())
                {
                    Debug.Log("Mii face is ready to read back out");
                    _renderingFace = false;
                    RenderedMiiFace face = MiiBridge.ReadFaceTexture();
                    face.id = _currentData.uniqueID;
                    if (OnMiiFaceReady != null)
                    {
                        OnMiiFaceReady(face);
                    }

                    // Data that became invalid during rendering is only logged, not checked in
                    // again.
                    if (_currentData.isValid)
                    {
                        ThreadSafeObjectPool<MiiFaceData>.Instance().CheckIn(_currentData);
                    }
                    else
                    {
                        Debug.LogWarning("After rendering mii face was invalid somehoe!");
                    }
                    _currentData = null;
                }
            }
            //start reading the next mii face if we're not currently rendering a mii..
            else if (!_renderingFace && _miiFaces.Count > 0)
            {

                //assert: _miiFaces is of length > 0
                _currentData = _miiFaces[0];
                // Removing index 0 serves faces in the order they were queued.
                _miiFaces.RemoveAt(0);

                // An invalid entry is dropped and no render starts this frame; the next entry is
                // tried on the following Update.
                if (!_currentData.isValid)
                {
                    Debug.Log("Mii face data was out of data (destroyed post? skipping");
                    return;
                }

                if (_currentData.fflStoreDataPtr == System.IntPtr.Zero)
                {
                    _currentData = null;
                    Debug.LogWarning("Mii face data was null");
                    _renderingFace = false;
                    return;
                }

                Debug.Log("Start rendering mii face data");
                MiiBridge.StartRenderingMiiFace(_currentData.fflStoreDataPtr, _currentData.feeling);                
                _renderingFace = true;
            }
        }
    }
}
