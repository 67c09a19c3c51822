/*
 * Wraps the native OLVPlugin library for Miiverse: initialization, opening the post application,
 * opening Miiverse pages, stamp uploads and downloading posts. Init must succeed first, since
 * s_isInitialized gates most calls. On other platforms Init just marks the bridge initialized, and
 * the wrappers that check the platform return false, 0 or true without calling native code.
 * DownloadPosts runs a native download and then reads each downloaded post field by field through
 * index-based getters into MiiversePost objects. Native failures are reported through
 * Utils.ViewError or ViewBackgroundError with the error code each call fills in.
 */
using System.Runtime.InteropServices;
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.WiiU;

namespace WiiUPlugins
{
public class MiiverseBridge
{
	/// <summary>
	/// s_isInitialized gates the native calls; s_initializeFailed records that an OLV_Init call
	/// returned false.
	/// </summary>
	static bool s_isInitialized = false;
	static bool s_initializeFailed = false;
	/// <summary>
	/// Error code from the last failed OLV_Init, kept for GetInitializationErrorCode.
	/// </summary>
	static uint s_initilizationErrorCode = 0;
	[DllImport ("OLVPlugin")]
	static extern bool OLV_Init(ref uint errorCode);
	
	/// <summary>
	/// searchTag is marshalled as an array of ANSI string pointers whose length is taken from
	/// parameter 2, searchTagCount.
	/// </summary>
	[DllImport ("OLVPlugin")]
	static extern bool OLV_OpenPostApplication(string topicTag, 
		[MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPStr, SizeParamIndex=2)] string[] searchTag, int searchTagCount,
		string text,
		byte[] screenshotBytes, int screenshotBytesCount,
		byte[] appDataBytes, int appDataBytCount,
		int bodyTextMaxLength, 
		ref uint errorCode);

	[DllImport ("OLVPlugin")]
	static extern bool OLV_OpenPostApplicationForComment(string postID,
			string text,
			byte[] screenshotBytes, int screenshotBytesCount,
			byte[] appDataBytes, int appDataBytCount,
			int bodyTextMaxLength, 
			ref uint errorCode);

	[DllImport ("OLVPlugin")]
	static extern long OLV_GetMemoryUse();

	[DllImport ("OLVPlugin")]
	static extern bool OLV_ReserveMemory(int megs);

	[DllImport ("OLVPlugin")]
	static extern uint OLV_GetPostAppErrorCode();

	[DllImport ("OLVPlugin")]
	static extern bool OLV_DownloadPosts(string searchKey, int numToDownload, bool includeSpoilers, ref int numberDownloaded, ref uint errorCode);
	
	/// <summary>
	/// The getters below read one field of the post at index i from the last download; the
	/// StringBuilder variants receive the buffer and its capacity.
	/// </summary>
	[DllImport ("OLVPlugin", CharSet = CharSet.Unicode)]
	static extern bool OLV_GetDownloadedPostTopic(StringBuilder b, int length, int i);

	[DllImport ("OLVPlugin", CharSet = CharSet.Unicode)]
	static extern bool OLV_GetDownloadedPostMiiNickname(StringBuilder b, int length, int i);

	[DllImport ("OLVPlugin", CharSet = CharSet.Unicode)]
	static extern bool OLV_GetDownloadedPostText(StringBuilder b, int length, int i, ref uint errorCode);

	[DllImport ("OLVPlugin")]
	static extern IntPtr OLV_GetDownloadedPostPointer(int i);

	[DllImport ("OLVPlugin")]
	static extern uint OLV_GetDownloadedBodyImage(int i, byte[] imageBytes, ref uint errorCode);

	[DllImport ("OLVPlugin")]
	static extern bool OLV_GetDownloadedPostIsSpoiler(int i);

	[DllImport ("OLVPlugin")]
	static extern bool OLV_AddStamp(byte[] imageBytes, uint length,ref uint errorCode);

	[DllImport ("OLVPlugin")]
	static extern uint OLV_GetDownloadedPostAppData(int i, byte[] appDataBytes, ref uint errorCode);

	[DllImport ("OLVPlugin")]
	static extern long OLV_GetDownloadedPostDate(int i);

	[DllImport ("OLVPlugin")]
	static extern int OLV_GetDownloadedPostFeeling(int i);

	[DllImport ("OLVPlugin")]
	static extern uint OLV_GetDownloadedPostYeahCount(int i);

	[DllImport ("OLVPlugin")]
	static extern uint OLV_GetDownloadedPostCommentCount(int i);

	[DllImport ("OLVPlugin", CharSet = CharSet.Ansi)]
	static extern bool OLV_GetDownloadedPostID(StringBuilder b, int length, int i, ref uint errorCode);

	[DllImport ("OLVPlugin", CharSet = CharSet.Ansi)]
	static extern bool OLV_OpenMiiverseToPost(string postID, ref uint errorCode);

	[DllImport ("OLVPlugin", CharSet = CharSet.Unicode)]
	static extern bool OLV_OpenMiiverseToTopic(string topic, ref uint errorCode);
	
	[DllImport ("OLVPlugin")]
	static extern void OLV_Cancel();
	
	[DllImport ("OLVPlugin")]
	static extern void OLV_Finalize();

	[DllImport ("OLVPlugin")]
	static extern void OLV_PrintMemStats();

	/// <summary>
	/// Shared buffer reused by the text getters. Because it is static, DownloadPosts calls must not
	/// overlap, and Miiverse.Run makes them only while holding its bridge lock.
	/// </summary>
	static StringBuilder s_stringBuilder = new StringBuilder(1024);
	/// <summary>
	/// On Wii U, calls OLV_Init until it succeeds once. A failure shows a background error, records
	/// the code, sets the failed flag and returns false, and a later call tries again. A later
	/// success does not clear s_initializeFailed. Other platforms are marked initialized with no
	/// native call.
	/// </summary>
	static public bool Init() 
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) 
		{
			if (!s_isInitialized)
			{
				UnityEngine.Debug.Log("initializing miiverse");
				uint errorCode = 0;
				s_isInitialized = OLV_Init (ref errorCode);
				UnityEngine.Debug.Log("finished initialize of miiverse");
				if (!s_isInitialized)
				{
					Utils.ViewBackgroundError(errorCode);
					s_initilizationErrorCode = errorCode;
					s_initializeFailed = true;
					UnityEngine.Debug.Log("Miiverse failed to initialise with error code: " + errorCode.ToString());
					return false;
				}
			}
		} else {
			s_isInitialized = true;
		}
		s_isInitialized = true;
		return s_isInitialized;
	}

	static public bool DidInitializeFail() 
	{
		return s_initializeFailed;
	}

	static public uint GetInitializationErrorCode() 
	{
		return s_initilizationErrorCode;
	}

	/// <summary>
	/// Error code the post application left, which Miiverse checks after the app resumes; 0 on
	/// other platforms.
	/// </summary>
	static public uint GetPostAppErrorCode()
	{
		if (Platform.GetPlatform () == Platform.PlatformTypes.WIIU) {
			return OLV_GetPostAppErrorCode ();
		}
		return 0;
	}

	static public bool IsInitialized()
	{
		return s_isInitialized;
	}
	
	static public void PrintMemStats()
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
		{
			OLV_PrintMemStats();
		}
	}
	
	static public void Finalize_Lib()
	{
		UnityEngine.Debug.Log("Finalizing MiiverseBridge");
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) 
		{
			OLV_Finalize();
		}
	}
	
	/// <summary>
	/// Checks only s_isInitialized, not the platform; Miiverse calls it only on Wii U, before
	/// taking the bridge lock for a post.
	/// </summary>
	static public void Cancel()
	{
		if (s_isInitialized)
		{
			OLV_Cancel();
		}
	}

	/// <summary>
	/// Returns true with no native call on other platforms.
	/// </summary>
	static public bool ReserveMemory(int megs)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
			return OLV_ReserveMemory(megs);
		}
		return true;
	}

	static public long GetMemoryUse() {
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU) {
			return OLV_GetMemoryUse();
		}
		return 0;
	}

	/// <summary>
	/// Encodes any attached screenshot to JPEG and opens the post application. Returns the error
	/// code filled in by the native call, which Miiverse treats as success when 0, or 0x01 if the
	/// bridge is not initialized.
	/// </summary>
	static public uint OpenPostApplication(PostParameters p) 
	{
		if (s_isInitialized) {
			uint errorCode = 0;
			
			byte[] bytes = null;
			int screenshotByteCount = 0;
		
			Texture2D texture = p.GetAttachedScreenshot();

			if (texture != null)
			{
				// JPEG quality is 50. The count passed with the bytes is the encoded byte length.
				JPGEncoder jpgEncoder = new JPGEncoder(texture, 50f, true);

				bytes = jpgEncoder.GetBytes();
				screenshotByteCount = bytes.GetLength(0);
			}

			int appDataBytesSize = 0;
			if (p.appData != null)
			{
				appDataBytesSize = p.appData.Length;
			}

			// A null searchKeys array is passed with count 0.
			int searchTagCount = p.searchKeys == null ? 0 : p.searchKeys.Length;

			UnityEngine.Debug.Log("MiiverseBridge: OLV_OpenPostApplication ");
			bool didPost = OLV_OpenPostApplication(p.topic, p.searchKeys, searchTagCount, p.text, bytes, screenshotByteCount,
			                                       p.appData, appDataBytesSize,
			                                       p.maxBodyLength, ref errorCode);
			
			return errorCode;
		}
		return 0x01;
	}

	/// <summary>
	/// Passes its arguments straight to OLV_OpenPostApplication with no initialization check and
	/// returns the error code.
	/// </summary>
	static public uint TestOpenPostApplication(string topicTag,
		                    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPStr, SizeParamIndex=2)] string[] searchTag, 
		                    int searchTagCount,
		                    string text,
		                    byte[] screenshotBytes, int screenshotBytesCount,
		                    byte[] appDataBytes, int appDataBytCount,
		                    int bodyTextMaxLength)
	{
		uint errorCode = 0;
		UnityEngine.Debug.Log("Blee in the miiverse");
		OLV_OpenPostApplication(topicTag, searchTag , searchTagCount, text, screenshotBytes, screenshotBytesCount,
		                        appDataBytes, appDataBytCount,
		                        bodyTextMaxLength, ref errorCode);

		UnityEngine.Debug.Log("Blah in the miiverse");
		return errorCode;
	}

	/// <summary>
	/// Runs only on Wii U after Init; a failed open shows the error and returns false.
	/// </summary>
	static public bool OpenMiiverseToPost(string postID)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU && s_isInitialized) {
			uint errorCode = 0;
			bool didOpen = OLV_OpenMiiverseToPost(postID, ref errorCode);
			if (!didOpen)
			{
				Utils.ViewError(errorCode);
			}
			return didOpen;
		}
		return false;
	}

	static public bool OpenMiiverseToTopic(string topic)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU && s_isInitialized) {
			uint errorCode = 0;
			bool didOpen = OLV_OpenMiiverseToTopic(topic, ref errorCode);
			if (!didOpen)
			{
				Utils.ViewError(errorCode);
			}
			return didOpen;
		}
		return false;
	}

	/// <summary>
	/// Opens the post application to comment on postID, with no preset text, screenshot or app data
	/// and a body limit of 255.
	/// </summary>
	static public bool OpenPostApplicationForComment(string postID)
	{
		if (s_isInitialized) {
			uint errorCode = 0;
			bool didOpen = OLV_OpenPostApplicationForComment (postID, null, null, 0, null,0,255,ref errorCode);
			if (!didOpen)
			{
				Utils.ViewError(errorCode);
			}
			return didOpen;
		}
		return false;
	}

	/// <summary>
	/// Uploads stamp bytes on Wii U after Init; a failure is shown as a background error.
	/// </summary>
	static public bool AddStamp(byte[] bytes)
	{
		if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU && s_isInitialized) {
			uint errorCode = 0;
			bool added = OLV_AddStamp(bytes, (uint)bytes.Length, ref errorCode);
			if (!added)
			{
				Utils.ViewBackgroundError(errorCode);
			}
			return added;
		}
		return false;
	}

	/// <summary>
	/// Returns null when not initialized, on native failure, on cancel (with wasCancelled set) or
	/// when nothing was downloaded. Posts whose ID is already in postCache are left out, so a
	/// non-null list can still be empty.
	/// </summary>
	static public List<MiiversePost> DownloadPosts(string searchKey, int numToDownload, bool includeSpoilers, MiiversePostCache postCache, out bool wasCancelled)
	{
		List<MiiversePost> posts = null;
		wasCancelled = false;
		if (!s_isInitialized) {
			return posts;
		}
		
		uint errorCode = 0;
		int numberDownloaded = 0;

		// numberDownloaded doubles as a status: -1 signals a cancel, which the caller requeues.
		bool didDownload = OLV_DownloadPosts(searchKey, numToDownload, includeSpoilers, ref numberDownloaded, ref errorCode);
		
		if (!didDownload)
		{
			Utils.ViewBackgroundError(errorCode);
			return null;
		}
		
		if (numberDownloaded == -1)
		{
			wasCancelled = true;
			return null;
		}
		
		// An empty download is returned as null, not as an empty list.
		if (numberDownloaded == 0)
		{
			return null;
		}

		posts = new List<MiiversePost>();
		for (int i=0; i<numberDownloaded; ++i)
		{
			MiiversePost post = null;
			string postID = null;

			errorCode = 0;
			s_stringBuilder.Length = 0;
			// Passes Capacity (1024 unless the builder has grown) as the buffer size. A post whose
			// ID cannot be read, or whose read reports an error, is skipped.
			bool getData = OLV_GetDownloadedPostID(s_stringBuilder, s_stringBuilder.Capacity , i, ref errorCode);
			if (getData)
			{
				postID = s_stringBuilder.ToString();
			} else {
				continue;
			}
		
			if (errorCode != 0)
			{
				Utils.ViewBackgroundError(errorCode);
				continue;
			}

			// Cached IDs are left out rather than returned; Miiverse.Run adds the fresh posts to
			// the cache after this returns.
			if (postCache != null)
			{
				post = postCache.GetPost(postID);
				if (post != null)
				{
					continue;
				}
			}

			post = new MiiversePost();
			post.postID = postID;

			s_stringBuilder.Length = 0;
			getData = OLV_GetDownloadedPostMiiNickname(s_stringBuilder, s_stringBuilder.Capacity , i);
			if (didDownload)
			{
				post.miiNickname = s_stringBuilder.ToString();
			} else {
				continue;
			}
		
			if (post.miiNickname == null)
			{
				post.miiNickname = string.Empty;
			}
		
			s_stringBuilder.Length = 0;
			getData = OLV_GetDownloadedPostTopic(s_stringBuilder, s_stringBuilder.Capacity , i);
			if (didDownload)
			{
				post.topic = s_stringBuilder.ToString();
			} else {
				continue;
			}
		
			if (post.topic == null)
			{
				post.topic = string.Empty;
			}
		
			post.yeahCount = OLV_GetDownloadedPostYeahCount(i);
			post.commentCount = OLV_GetDownloadedPostCommentCount(i);
			post.osTime = OLV_GetDownloadedPostDate(i);
			post.feeling = OLV_GetDownloadedPostFeeling(i);

			errorCode = 0;
			// App data is read into a 1024-byte scratch buffer and copied to an array of the exact
			// length, so 37 bytes read gives a 37-byte array; none is kept when 0 are read.
			byte[] appData = new byte[1024];
			uint bytesRead = OLV_GetDownloadedPostAppData(i, appData, ref errorCode);
			UnityEngine.Debug.Log("Reading post:" + i + " app data bytes = " + bytesRead);
		
			if (bytesRead > 0)
			{
				post.appDataBytes = new byte[bytesRead];
				System.Array.Copy(appData, post.appDataBytes, bytesRead);
			}

			// An error here drops the post even though its app data may already be copied.
			if (errorCode != 0) 
			{
				Utils.ViewBackgroundError(errorCode);
				continue;
			}

			errorCode = 0;
			s_stringBuilder.Length = 0;
			// If the text call fails without setting an error code, bodyText stays unset and the
			// post is still kept.
			getData = OLV_GetDownloadedPostText(s_stringBuilder, s_stringBuilder.Capacity , i, ref errorCode);
			if (getData)
			{
				post.bodyText = s_stringBuilder.ToString();
			} 
			
			if (errorCode != 0)
			{
				Utils.ViewBackgroundError(errorCode);
				continue;
			}

			post.isSpoiler = OLV_GetDownloadedPostIsSpoiler(i);

			errorCode = 0;
			// Only a returned length of exactly 153618 keeps the image, and the stored array is
			// the whole 153644-byte buffer; 0 means no image, and any other length logs a warning.
			byte[] imageBytes = new byte[153644];
			uint length = OLV_GetDownloadedBodyImage(i, imageBytes, ref errorCode);

			if (errorCode != 0)
			{
				Utils.ViewBackgroundError(errorCode);
				continue;
			}

			if (length == 0)
			{
				post.postImageBytes = null;
			}
			else if (length != 153618)
			{
				UnityEngine.Debug.LogWarning("Image size was wrong!");
				post.postImageBytes = null;
			}
			else
			{
				post.postImageBytes = imageBytes;
			}

			// Keeps the native pointer for the post at index i as it is.
			post.postPtr = OLV_GetDownloadedPostPointer(i);
		
			posts.Add(post);
		}
		
		return posts;
	}
}
}
