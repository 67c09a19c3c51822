/*
 * Runs Miiverse searches on a background thread and hands their results, screenshots and post
 * requests back to Unity's main thread. Callers queue SearchParameters through AsynchFetch or
 * AsynchFetchImportant. Run takes them one at a time and downloads posts through MiiverseBridge,
 * or generates random posts on other platforms. It passes each result to Update through
 * _completedSearches, and Update raises OnSearchCompleted. _miiverseBridgeLock stops downloads,
 * stamp uploads and the post application from using the bridge at the same time; a post holds it
 * from MakePost or ReplyToPost until OnApplicationPause sees the app resume. Screenshots are read
 * at end of frame and can be rescaled asynchronously before the callback gets them.
 */
using System.Runtime.InteropServices;
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using UnityEngine.WiiU;

namespace WiiUPlugins
{
	/// <summary>
	/// Result record the worker thread queues for Update; posts is whatever the download returned
	/// and can be null.
	/// </summary>
	public class CompletedSearch 
	{
		public SearchParameters parameters;
		public List<MiiversePost> posts;

		public CompletedSearch(SearchParameters p, List<MiiversePost> list)
		{
			parameters = p;
			posts = list;
		}
	}

/// <summary>
/// Single hidden component created by Init; its Unity messages (Update, OnApplicationPause,
/// OnApplicationQuit) run on the main thread while Run executes on its own thread.
/// </summary>
public class Miiverse : MonoBehaviour {

	static Miiverse s_instance = null;
		
	MiiversePostCache _postCache = null;

	/// <summary>
	/// FIFO queue of searches and also the monitor object Run waits on; every access takes its
	/// lock.
	/// </summary>
	List<SearchParameters> _pendingSearches = new List<SearchParameters>();
	/// <summary>
	/// Filled by the worker thread and drained one entry per frame by Update, both under its lock.
	/// </summary>
	List<CompletedSearch> _completedSearches = new List<CompletedSearch>();
	
	bool _isCapturingScreenshot = false;
	/// <summary>
	/// Written on the main thread and polled by Run, which sleeps while it is true; volatile so the
	/// worker sees the change.
	/// </summary>
	volatile bool _isPosting = false;
	volatile bool _isAppExiting = false;
	/// <summary>
	/// Held by Run for each download, by AddStamp for one upload, and by the main thread from a
	/// successful post open until the resume in OnApplicationPause.
	/// </summary>
	System.Object _miiverseBridgeLock = new System.Object();
	/// <summary>
	/// Finished asynchronous scaler handed from OnFilterFinished to Update, which starts the
	/// dispatch and clears it.
	/// </summary>
	TextureScale _scaler;
	System.Random _random = new System.Random();

	/// <summary>
	/// Counter shared by generated and expanded posts so their IDs stay distinct within a run.
	/// </summary>
	int _fakePostID = 0;

	System.Action<Texture2D> _onScreenshotCaptured;
	Texture2D _gamepadImageTexture = null;

	public event Action<Miiverse, SearchParameters, List<MiiversePost>> OnSearchCompleted;

	/// <summary>
	/// Only the first call creates the persistent object, starts the worker thread and, if useCache
	/// is true, creates the post cache; later calls ignore useCache. Returns false once the app has
	/// begun quitting.
	/// </summary>
	static public bool Init(bool useCache = true) 
	{
		if (s_instance == null)
		{
			// DontDestroyOnLoad keeps the component, and with it Update's delivery of results,
			// alive across scene loads.
			s_instance = new GameObject("__Miiverse__").AddComponent<Miiverse>();
			DontDestroyOnLoad(s_instance.gameObject);
			System.Threading.Thread t = new System.Threading.Thread(s_instance.Run);
			t.Start();
			if (useCache) {
				s_instance._postCache = new MiiversePostCache();
			}
		}
		if (s_instance == null)
		{
			return false;
		}
		return !s_instance._isAppExiting;
	}
	
	static public Miiverse Instance() 
	{
		return s_instance;
	}

	public MiiversePostCache GetPostCache()
	{
		return _postCache;
	}

	void OnApplicationQuit()
	{
		// Setting the flag and pulsing under the same lock wakes a Run that is waiting on an empty
		// queue, so it sees the flag and leaves its loop.
		lock (_pendingSearches)
		{
			_isAppExiting = true;
			System.Threading.Monitor.Pulse(_pendingSearches);
		}
	}

	public SearchParameters GetSearchParameters()
	{
		return ObjectPool<SearchParameters>.Instance().CheckOut(string.Empty);
	}
	
	/// <summary>
	/// Removes only a search still waiting in the queue, the first one with a matching ID, and
	/// returns its parameters to the pool; a search Run has already taken is not affected.
	/// </summary>
	public void CancelFetch(int ID) 
	{
		lock (_pendingSearches)
		{
			for (int i=0; i<_pendingSearches.Count; ++i)
			{
				if (ID == _pendingSearches[i].ID)
				{
					SearchParameters param = _pendingSearches[i];
					_pendingSearches.RemoveAt(i);
					ObjectPool<SearchParameters>.Instance().CheckIn(param);
					break;
				}
			}

		}
	}

	/// <summary>
	/// Appends to the back of the queue and pulses Run in case it is waiting; the returned ID is
	/// the one CancelFetch takes.
	/// </summary>
	public int AsynchFetch(SearchParameters p)
	{
		Debug.Log("Asych fetch: " + p);
		lock (_pendingSearches)
		{
			_pendingSearches.Add(p);
			System.Threading.Monitor.Pulse(_pendingSearches);
		}
		return p.ID;
	}

	/// <summary>
	/// Same as AsynchFetch but inserts at the front, so Run takes this search next.
	/// </summary>
	public int AsynchFetchImportant(SearchParameters p)
	{
		Debug.Log("Asych fetch important: " + p);
		lock (_pendingSearches)
		{
			_pendingSearches.Insert(0, p);
			System.Threading.Monitor.Pulse(_pendingSearches);
		}
		return p.ID;
	}

	void FireCompletedSearch(CompletedSearch p)
	{
		if (OnSearchCompleted != null)
		{
			OnSearchCompleted(this, p.parameters, p.posts);
		}
	}

	void OnApplicationPause(bool b) 
	{
		//if we are posting then we got an pause event after the miiverse bridge finished
		if (!b && _isPosting)
		{
			_isPosting = false;
			//if we posted in the origional game, then back to us, release the bridge.
			try
			{
				// Monitor.Exit throws SynchronizationLockException if this thread does not own the
				// lock; that case is caught and logged. The matching Enter in MakePost or
				// ReplyToPost also runs on the main thread.
				System.Threading.Monitor.Exit(_miiverseBridgeLock);
			}
			catch(System.Threading.SynchronizationLockException e)
			{
				Debug.LogWarning("On app pausing trying to release bridge lock it didn't own " + e);

			}
			//then check for errors
			Debug.Log("Returning control to app after post, checking for error");
			// A nonzero code left by the post application is shown to the user.
			uint errorCode = MiiverseBridge.GetPostAppErrorCode();
			if (errorCode != 0)
			{
				Utils.ViewError(errorCode);
			}
		}
	}


	void Update()
	{
		Utils.ViewErrorDeferred();
		// Handles at most one result per frame, taking the most recently added one. The event is
		// raised while the lock is held, so the worker cannot add results until handlers return.
		// The parameters go back to the pool right after the event, so handlers should not keep
		// them.
		lock (_completedSearches) 
		{
			if (_completedSearches.Count > 0)
			{
				CompletedSearch search = _completedSearches[_completedSearches.Count-1];
				SearchParameters p = search.parameters;

				_completedSearches.RemoveAt(_completedSearches.Count-1);
				FireCompletedSearch(search);
				ObjectPool<SearchParameters>.Instance().CheckIn(p);
			}
		}

		// Starting the dispatch here keeps the texture work in a main-thread coroutine rather than
		// in the scaler's callback.
		if (_scaler != null)
		{
			StartCoroutine(DispatchImage(_scaler));
			_scaler = null;
		}
	}

	public void PrintStats()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.AppendLine("\n-----Miiverse stats------");
		
		long mem = MiiverseBridge.GetMemoryUse();
		// Integer division; for example 3145728 bytes prints as 3072k and 3m.
		sb.AppendLine("\t C++ Memory Use: " + mem + "b / " + mem / 1024 +"k " +mem/(1024*1024)+"m");

		if (_postCache != null)
		{
			_postCache.PrintStats(sb);
		}
		Debug.Log(sb);
	}

	/// <summary>
	/// Waits for end of frame so ReadPixels reads the finished frame. With filterImage, the whole
	/// gamepad screen is read into a texture reused across calls (resized if the gamepad size
	/// changed) and scaled to 800x450 asynchronously. Otherwise an 800x450 area offset by (27,15)
	/// is read directly and dispatched at once.
	/// </summary>
	IEnumerator CaptureImage(bool filterImage)
	{
		yield return new WaitForEndOfFrame();
		
		if (filterImage)
		{
			int gamepadWidth = (int)Core.GetScreenWidth(Core.gamePadSource);
			int gamepadHeight = (int)Core.GetScreenHeight(Core.gamePadSource);
			if (_gamepadImageTexture == null)
			{
				_gamepadImageTexture = new Texture2D(gamepadWidth, gamepadHeight, TextureFormat.ARGB32, false);
			} else if (_gamepadImageTexture.width != gamepadWidth || _gamepadImageTexture.height != gamepadHeight)
			{
				_gamepadImageTexture.Resize(gamepadWidth, gamepadHeight);
			}
			_gamepadImageTexture.ReadPixels(new Rect(0,0,gamepadWidth, gamepadHeight), 0,0);
			_gamepadImageTexture.Apply();

			// The scaled result arrives through OnFilterFinished and is dispatched later by
			// Update.
			TextureScale.BilinearAsynch(_gamepadImageTexture, 800, 450, OnFilterFinished);
		} else {
			if (_gamepadImageTexture == null)
			{
				_gamepadImageTexture = new Texture2D(800, 450, TextureFormat.ARGB32, false);
			}
			_gamepadImageTexture.ReadPixels(new Rect(27,15,800,450), 0,0);
			_gamepadImageTexture.Apply();
			DispatchImage(_gamepadImageTexture);
		}
	}

	void OnFilterFinished(TextureScale scaler)
	{
		Debug.Log("On filter finished");
		_scaler = scaler;
	}

	/// <summary>
	/// Coroutine half of the filtered path: after one frame it pushes the scaled pixels into a
	/// texture and passes that texture to the Texture2D overload.
	/// </summary>
	IEnumerator DispatchImage(TextureScale scaler)
	{
		yield return null; //wait a frame, there's a bug causing a crash on Wii U with textures loaded on pixels async
		Debug.Log("Dispatch image!");
		Texture2D texture = scaler.PushPixelsToTexture();
		DispatchImage(texture);
	}
	
	/// <summary>
	/// Last step of both capture paths: calls the stored callback and clears the busy flag so a new
	/// capture can start.
	/// </summary>
	void DispatchImage(Texture2D t)
	{
		if (_onScreenshotCaptured != null)
		{
			_onScreenshotCaptured(t);
		}
		_isCapturingScreenshot = false;
	}

	/// <summary>
	/// The callback is replaced even while a capture is running, so only the latest caller is
	/// notified; no second capture starts until the current one dispatches.
	/// </summary>
	public void CaptureScreenshot(System.Action<Texture2D> callback, bool filterImage)
	{
		_onScreenshotCaptured = callback;
		if (!_isCapturingScreenshot){
			_isCapturingScreenshot = true;
			StartCoroutine(CaptureImage(filterImage));
		}
	}

	public void MakePost(PostParameters p)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
			// Cancel runs first so a running download releases the bridge lock; Enter then blocks
			// the main thread until it does. If the post application opens, the lock is held until
			// OnApplicationPause sees the resume.
			MiiverseBridge.Cancel();
			Debug.Log("Waiting for miiverse bridge lock to post");
			System.Threading.Monitor.Enter(_miiverseBridgeLock); 
			// OpenPostApplication returns an error code, so 0 means the application opened; on any
			// other value the lock is released at once.
			_isPosting = MiiverseBridge.OpenPostApplication(p) == 0;
			if (!_isPosting)
			{
				System.Threading.Monitor.Exit(_miiverseBridgeLock);
			}
		}
	}

	/// <summary>
	/// Same locking as MakePost, but here the bridge reports success as a bool.
	/// </summary>
	public void ReplyToPost(MiiversePost p)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
			MiiverseBridge.Cancel();
			Debug.Log("Waiting for miiverse bridge lock to post");
			System.Threading.Monitor.Enter(_miiverseBridgeLock); 
			_isPosting = MiiverseBridge.OpenPostApplicationForComment(p.postID);
			if (!_isPosting)
			{
				System.Threading.Monitor.Exit(_miiverseBridgeLock);
			}
		}
	}

	public void OpenMiiverseToPost(MiiversePost p)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
			MiiverseBridge.OpenMiiverseToPost(p.postID);
		}
	}


	public void OpenMiiverseToTopic(string topic)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
			MiiverseBridge.OpenMiiverseToTopic(topic);
		}
	}

	public void AddStamp(string stampName)
	{
		// Loads the stamp bytes from Resources under stamps/. A missing asset or a length other
		// than the two accepted sizes logs a warning, but only a missing asset stops the upload.
		UnityEngine.TextAsset t = UnityEngine.Resources.Load("stamps/" + stampName) as UnityEngine.TextAsset;
		
		if (t == null || 
		    (t.bytes.Length != 40018 && t.bytes.Length != 160018))
		{
			Debug.LogWarning("Stamp :" + stampName + " was a bad byte count ");
		}

		if (t == null)
		{
			return;
		}

		// The bridge lock keeps the upload from overlapping a download on the worker thread.
		System.Threading.Monitor.Enter(_miiverseBridgeLock); 
		try 
		{
			MiiverseBridge.AddStamp(t.bytes);
		} finally {
			System.Threading.Monitor.Exit(_miiverseBridgeLock); 
		}
	}

	/// <summary>
	/// Pads a non-empty list up to numPosts by copying its original entries in turn. For example, 3
	/// posts and numPosts 8 add 5 copies of entries 0,1,2,0,1, with nicknames suffixed _0 to _4.
	/// Byte arrays are duplicated, other fields are copied, and each copy gets a new postID suffix.
	/// Does nothing if numPosts is not larger than the count.
	/// </summary>
	void ExpandMiiversePostListToMaxLength(List<MiiversePost> list, int numPosts)
	{
		if (list == null || list.Count == 0)
		{
			return;
		}
		int num = list.Count;
		int numToCreate = numPosts - num;
		Debug.Log("Creating : " + numToCreate + " fake posts");
		for (int i = 0; i < numToCreate; ++i)
		{
			// num is fixed before the loop, so copies are made only from the original entries.
			int index = i % num;
			MiiversePost p = new MiiversePost();
			MiiversePost source = list[index];

			if (source.appDataBytes != null)
			{
				p.appDataBytes = new byte[source.appDataBytes.Length];
				source.appDataBytes.CopyTo(p.appDataBytes, 0);
			}

			p.bodyText     = source.bodyText;
			p.commentCount = source.commentCount;
			p.feeling      = source.feeling;
			p.miiNickname  = source.miiNickname + '_' + i;
			p.osTime 	   = source.osTime;
			p.postID 	   = source.postID + "_" + _fakePostID++;
			p.isSpoiler    = source.isSpoiler;
			if (source.postImageBytes != null)
			{
				p.postImageBytes = new byte[source.postImageBytes.Length];
				source.postImageBytes.CopyTo(p.postImageBytes,0);
			}
			p.postPtr 	   = source.postPtr;
			p.topic 	   = source.topic;
			p.yeahCount	   = source.yeahCount;

			list.Add(p);
		}
	}

	/// <summary>
	/// Builds test posts for platforms other than Wii U: counts in 0..199, one of four nicknames,
	/// and either a fixed body text or a dummy image, each with even chance.
	/// </summary>
	List<MiiversePost> GenerateRandomPosts(int count)
	{
		List<MiiversePost> list = new List<MiiversePost>();
		for (int i = 0; i < count; ++i)
		{
			MiiversePost p = new MiiversePost();

			p.yeahCount = (uint)_random.Next(0,200);
			p.commentCount = (uint)_random.Next(0,200);

			int nameIndex = _random.Next(0,4);

			p.miiNickname = "PC MII";

			if (nameIndex == 1)
			{
				p.miiNickname = "This is a long name";
			} else if (nameIndex == 2)
			{
				p.miiNickname = "TestUser";						
			} else if (nameIndex == 3)
			{
				p.miiNickname = "漢字仮名交じり文";						
			}

			// IDs are decimal strings of the shared counter.
			p.postID = string.Empty + _fakePostID++;


			nameIndex = _random.Next(0,2);

			if(nameIndex == 1)
			{
				p.bodyText += " Four score and seven years ago our fathers brought forth on this continent, a new" +  
					     " nation, conceived in Liberty, and dedicated to the proposition" + 
					     "that all men are created equal." + 
					     "Now we are engaged in a great civil war, testing whether that nation, or any nation so conceived and " + 
						 "so dedicated, can long endure.";
			}
			else
			{
				p.postImageBytes = CreateDummyMainTextureImageBytes();
			}

			list.Add(p);
		}
		return list;
	}

	//this creates a buffer of 153618 bytes: an 18 byte tga header followed by random pixel data
	byte[] CreateDummyMainTextureImageBytes() 
	{

		byte[] imageBytes = new byte[153618]; 


		// Fills 4 bytes per step after the header: (153618 - 18) / 4 = 38400 steps cover bytes 18
		// to 153617.
		for (int i=0; i < (imageBytes.Length - 18) / 4; ++i)
		{
			imageBytes[18+(i*4)] = (byte)(255.0 * Utils.GetRandom().NextDouble());
			imageBytes[18+(i*4)+1] = (byte)(255.0 * Utils.GetRandom().NextDouble());
			imageBytes[18+(i*4)+2] = (byte)(255.0 * Utils.GetRandom().NextDouble());
			imageBytes[18+(i*4)+3] = (byte)(255.0 * Utils.GetRandom().NextDouble());
		}

		return imageBytes;
	} 

	/// <summary>
	/// Worker thread body. Each pass takes the front search, downloads under the bridge lock and
	/// adds the results to the cache. It then requeues a cancelled search at the front, or
	/// otherwise queues a CompletedSearch, even when posts is null. Next it sleeps in 100 ms steps
	/// while a post is open, and waits on the queue monitor if nothing is pending.
	/// </summary>
	void Run() 
	{
		int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
		Utils.SetMiiverseThreadID(id);
		
		SearchParameters p = null;
		
		while(!_isAppExiting) 
		{
			lock(_pendingSearches)
			{
				p = null;
				if(_pendingSearches.Count > 0)
				{
					p = _pendingSearches[0];
					_pendingSearches.RemoveAt(0);
				}
			}

			if (p != null)
			{
				List<MiiversePost> posts = null;
				bool wasCancelled = false;

				Debug.Log("Waiting for bridge lock to dl:" + p);
				System.Threading.Monitor.Enter(_miiverseBridgeLock); 
				try 
				{
					if(Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
						posts = MiiverseBridge.DownloadPosts(p.searchKey, p.postsToDownload, p.includeSpoilers, _postCache, out wasCancelled);
					} else {
						posts = GenerateRandomPosts(p.postsToDownload);
					}
					if (_postCache != null && posts != null) {
						_postCache.AddToCache(p.searchKey, posts);
					}
					Debug.Log("Releasing dl bridge lock");
				} finally {
					System.Threading.Monitor.Exit(_miiverseBridgeLock); 
				}
			
				if (wasCancelled)
				{
					Debug.Log("Search was cancelled, will resume later");
					lock (_pendingSearches)
					{
						// Putting the cancelled search back at the front makes it the next one
						// retried when the loop comes round.
						_pendingSearches.Insert(0, p);
					}
				}
				else 
				{
					lock (_completedSearches)
					{
						_completedSearches.Add(new CompletedSearch(p, posts));
					}
				}
			}
			
			// Keeps the worker from starting another download while the post application is open.
			while(_isPosting)
			{
				System.Threading.Thread.Sleep(100);
			}
			
			lock(_pendingSearches)
			{
				// Waits only when the queue is empty and the app is not exiting; Pulse from
				// AsynchFetch, AsynchFetchImportant or OnApplicationQuit wakes it.
				if (_pendingSearches.Count == 0 && !_isAppExiting)
				{
					Debug.Log("No pending searches, waiting");
					System.Threading.Monitor.Wait(_pendingSearches);
					Debug.Log("Done waiting");
				}	
			}
			
		}
	}
}
}
