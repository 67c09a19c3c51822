using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.WiiU;

public class WiiULeaderboardUI : WiiULeaderboardManager
{
	/// <summary>
	/// Unity-side adapter between WiiULeaderboardManager and the WUNA_Ranking component; every
	/// upload and download is timestamped for GetAPICalls.
	/// </summary>
	public const int API_CALL_LIMIT = 9;
	public WUNA_Ranking ranking;
	
	bool NEXLoggingOut = false;
	
	public bool testFirstUploadSuccess = false;
	public bool testUploadSuccess = false;
	public bool testDownloadSuccess = false;
	
	int lastSuppressedError = -1;

	List<float> APICallTimestamps = new List<float>();

	string localPlayerName=string.Empty;
	
	public bool IsError
	{
		get
		{
			return uploadError || downloadError || firstUploadError;
		}
	}
	
	// Display an error coming from the Nintendo Network API
	private void ShowError(int neterrcode, string backgroundErrorReason)
	{
		if (neterrcode == 0)
		{
			Debug.Log("Leaderboard: Error code 0: Not showing error to user");
			lastSuppressedError = neterrcode;
		}
		else if (backgroundErrorReason!=string.Empty)
		{
			Debug.Log("Leaderboard: Error code: "+neterrcode+" Not showing error to user because: "+backgroundErrorReason);
			lastSuppressedError = neterrcode;
		}
		else if (UserMovedOn() == true)
		{
			Debug.Log("Leaderboard: Error code: "+neterrcode+" Not showing error to user because user has moved on from Leaderboard");
			lastSuppressedError = neterrcode;
		}
		else
		{
			Debug.Log("Leaderboard: showing error to user: neterrcode: "+neterrcode);
			ErrorViewer.Invoke(new ErrorViewerArg() {errorCode = neterrcode, errorType = ErrorViewerArg.ErrorType.Code});
		}
	}
	
	public static bool nInit=false;
	
	protected override void initLeaderboard()
	{
		ranking.m_ColumnCategory = mCategory;
		ranking.m_UpCategory = categoryString;
		ranking.m_GetCategory = categoryString;
		ranking.m_GetMode = mMode;
		ranking.m_GetLength = mRange;
		ranking.m_GetOffset = (mNext > 0 ? mNext - 1 : 0).ToString();
		ranking.m_UpOrderby = mOrderDesc ? WiiUNexPlugin.OrderBy.DESC : WiiUNexPlugin.OrderBy.ASC;
		
		Debug.Log("Leaderboard: Initialising : " + ranking.m_ColumnCategory + "," + ranking.m_UpCategory + "," + ranking.m_GetCategory + "," + ranking.m_GetMode + "," + ranking.m_GetLength);
		initialised=true;
		initialising=false;
		initialisationError=false;
	}
	
	/// <summary>
	/// Detects a dropped NEX session and starts one logout; NEXLoggingOut stops repeat logouts
	/// until OnLogout clears it.
	/// </summary>
	public void CheckNEX()
	{
		if (NEXLoggingOut==false)
		{
			if (WiiUNexPlugin.IsNGSLogined() == false)
			{
				// nInit is set only after a successful login check, or by the error paths just
				// before calling here, so a session that never logged in is not logged out.
				if (nInit && !loggingOut)
				{
					Debug.Log("Leaderboad: NEX connection issue");
					
					NEXLoggingOut = true;
					LogOut();
				}
			}
			else nInit=true;
		}
	}
		
	protected override void LogOut()
	{
		Debug.Log("Leaderboad: Logging out of NEX");
		loggingOut=true;
		WUNC_Core.NEXALL_UNINIT_ARG lo_arg = new WUNC_Core.NEXALL_UNINIT_ARG();
		lo_arg.depth = WUNC_Core.FINALIZE_DEPTH.PIACOMMON;
		lo_arg.callback = OnLogout;
		// With no ranking component the callback never fires, so loggingOut stays true.
		if (ranking != null) ranking.UninitNexAssetAll(lo_arg);
	}
	
	public void OnLogout(bool ret, bool[] retlist, uint[] neterrcode, int[] returncode)
	{
		loggingOut=false;
		if(ret == false)
		{
			for(int i = 0; i < retlist.Length; i++)
			{
				Debug.Log("Leaderboard: failed to log out! neterrcode: " + neterrcode[i] + " returncode : " + returncode[i]);
				// When an upload or download error has already been shown, logout failures are
				// passed with a reason so a second dialog is suppressed.
				if (uploadError || downloadError || firstUploadError)
				{
					ShowError((int)neterrcode[i], "Produced an error when attempting to logout after having already show user error message. Logout/in is background process where game tries to recover from previous error");
				}
				else
				{
					ShowError((int)neterrcode[i],string.Empty);
				}
			}
		}
		else
		{
			Debug.Log ("Leaderboard: async logged out of NEX successfully!");
		}
		// Clearing nInit after a connection-loss logout keeps CheckNEX from logging out again
		// until a login is seen.
		if (NEXLoggingOut)
		{
			Debug.Log ("Leaderboard: Logged out of NEX after NEX connection being lost)");
			nInit=false;
		}
		NEXLoggingOut=false;
	}	
	
	/// <summary>
	/// Counts calls in the last 300 seconds of real time; older timestamps are never removed, so
	/// the list grows with every call.
	/// </summary>
	public int GetAPICalls()
	{
		List<float> CallTimes = new List<float>();
		float call_period = 300.0f;
		int count = 0;
		for (int i=0; i < APICallTimestamps.Count; i++)
		{
			if (Time.realtimeSinceStartup - APICallTimestamps[i] < call_period)
			{
				count++;
			}
		}
		return count;
	}
	
	protected override void Upload()
	{
		// A level with no completion counts as a finished, error-free upload so the manager's
		// state machine can move on.
		if (isLevelCompleted() == false)
		{
			Debug.Log ("Leaderboard: No data for this category to upload. User has not completed this level yet? Category: " + mCategory);
			uploading=false;
			uploadComplete=true;
			uploadError=false;
			return;
		}
	
		ranking.m_UpOrderby = mOrderDesc ? WiiUNexPlugin.OrderBy.DESC : WiiUNexPlugin.OrderBy.ASC;
		WUNA_Ranking.UPLOADRANK_ARG pArg = new WUNA_Ranking.UPLOADRANK_ARG();
		ranking.GetScoreParam(ref pArg.param);
		
		// The best score is cast to a 4-byte unsigned value; a negative score would wrap to a
		// large number.
		pArg.param.score = (uint)GetBestScore();	//Set new score(pArg.param.score is 4byte unsigned int)
		pArg.uniqueIdUseCurrentLogin = false;		//Set pArg.uniqueIdUseCurrentLogin true, if you want to use unique ID of current login. If you want to specify another user, set false and set pArg.uniqueId by manual.
		pArg.uniqueId = 0;							//Set pArg.uniqueId (8byte unsigned long), if you want to set pArg.uniqueIdUseCurrentLogin = false.
		pArg.callback = OnUpload;					//Set callback(Callback will be called, after async processing of UploadAsync is finished.)
		
		uploading=true;
		APICallTimestamps.Add(Time.realtimeSinceStartup);
		Debug.Log("Leaderboard: uploading rank....");
		ranking.SendMessage("UploadAsync", pArg);	//Call UploadAsync	
	}
	
	//Of UploadAsync
	private void OnUpload(bool ret,WUNC_Core.ASYNCRESULT result)
	{
		uint neterrcode = result.netErrCode;
		int returncode = result.returnCode;
		uploading=false;
		uploadComplete=true;
		// The test flags force the success branch even when the plugin reports failure.
		uploadError = ret==false && testUploadSuccess==false;
		
		//Error handling (If WUNC_Core.ASYNCRESULT.SERVER_ERR or WUNC_Core.ASYNCRESULT.NET_ERROR occured)
		if(ret == false && testUploadSuccess==false)
		{
			Debug.Log ("Leaderboard: upload error");
			ShowError((int)neterrcode, string.Empty);
			// nInit is forced true so CheckNEX will log out when the session is no longer logged
			// in.
			nInit=true;
			CheckNEX();
		}
		else
		{
			Debug.Log ("Leaderboard: upload successful!");
			
			Debug.Log ("Leaderboard: saving note of last score successfully uploaded");
			// Remembering the uploaded score per category lets later checks compare against it.
			PlayerPrefs.SetInt(LEADERBOARD_UPLOAD_ + categoryString, GetBestScore());
			WiiUSaveWrapper.Save();
			Debug.Log ("Leaderboard: save complete");
		}
	}
	
	protected override void FirstUpload()
	{
		WUNA_Ranking.UPLOADCOMMON_ARG pArg = new WUNA_Ranking.UPLOADCOMMON_ARG();
		
		// The Mii name is written into the ranking component's text, then sent as UTF-16 bytes, so
		// ParseDownloadData must decode with Encoding.Unicode.
		WiiUAccountSystemPlugin.GetMiiName(ref ranking.m_CommonText, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
		Debug.Log ("Leaderboard: Common data: string: " + ranking.m_CommonText + " hash: " + ranking.m_CommonText.GetHashCode());
		string CommonData = ranking.m_CommonText;
		pArg.param = new List<byte>();
		pArg.param.AddRange(System.Text.Encoding.Unicode.GetBytes(CommonData));     //Set common data(pArg.param is List<byte>)
		pArg.uniqueIdUseCurrentLogin = false; 					//Set pArg.uniqueIdUseCurrentLogin true, if you want to use unique ID of current login. If you want to specify another user, set false and set pArg.uniqueId by manual.
		pArg.uniqueId = 0;										//Set pArg.uniqueId (8byte unsigned long), if you want to set pArg.uniqueIdUseCurrentLogin = false.
		pArg.callback = OnFirstUpload;							//Set callback(Callback will be called, after async processing of UploadCommonAsync is finished.)
		
		firstUploading=true;
		APICallTimestamps.Add(Time.realtimeSinceStartup);
		Debug.Log("Leaderboard: uploading common data");
		ranking.SendMessage("UploadCommonAsync", (object)pArg); //Call UploadCommonAsync
	}
	
	//of UploadCommonAsync
	private void OnFirstUpload(bool ret,WUNC_Core.ASYNCRESULT results)
	{
		uint neterrcode = results.netErrCode;
		int returncode = results.returnCode;
		firstUploading=false;
		firstUploadComplete=true;
		firstUploadError = ret==false && testFirstUploadSuccess==false;
		
		if(ret == false  && testFirstUploadSuccess==false)
		{
			Debug.Log ("Leaderboard: first upload error (Miiname to CommonData)");
			ShowError((int)neterrcode,string.Empty);
			nInit=true;
			CheckNEX();
		}
		else
		{
			Debug.Log ("Leaderboard: first upload successful! (Miiname to CommonData)");
			
			Debug.Log ("Leaderboard: saving note of upload success (Miiname to CommonData)");
			// The flag marks the name as uploaded; ParseDownloadData resets it to 0 when the
			// server copy is missing or differs.
			PlayerPrefs.SetInt(LEADERBOARD_FIRST_UPLOAD, 1);
			WiiUSaveWrapper.Save();
			
			Debug.Log ("Leaderboard: save complete");
		}
	}

	protected override void Download()
	{
		WUNA_Ranking.GETRANK_ARG pArg = new WUNA_Ranking.GETRANK_ARG();
		ranking.GetOrderParam(ref pArg.param); //Read accessory struct for RANK acquisition parameters from the WUNA_Ranking component
		pArg.uniqueIdUseCurrentLogin = false;  //Set pArg.uniqueIdUseCurrentLogin true, if you want to use unique ID of current login. If you want to specify another user, set false and set pArg.uniqueId by manual.
		pArg.uniqueId = 0;					   //Set pArg.uniqueId (8byte unsigned long), if you want to set pArg.uniqueIdUseCurrentLogin = false.
		pArg.principalIdUseCurrentLogin = false;   //Set pArg.principalIdUseCurrentLogin true, if you want to use principalID of current login. If you want to specify another user, set false and set pArg.principalId by manual.
		pArg.principalId = 0;					   //Set pArg.principalId (4byte unsigned int), if you want to set pArg.principalIdUseCurrentLogin = false.
		pArg.callback = OnDownload;				   //Set callback(Callback will be called, after async processing of GetRankAsync is finished.)
		
		downloading=true;
		
		// Clearing the arrays lets readers treat null as "download in progress".
		positionData=null;
		scoreData=null;
		namesData=null;
		
		Debug.Log("Leaderboard: downloading rank data");
		Debug.Log("Leaderboard: arg : " + pArg.param.category + "," + pArg.param.mode + "," + pArg.param.length);
		Debug.Log("Leaderboard: ranking : " + ranking.m_ColumnCategory + "," + ranking.m_UpCategory + "," + ranking.m_GetCategory + "," + ranking.m_GetMode + "," + ranking.m_GetLength);
		APICallTimestamps.Add(Time.realtimeSinceStartup);
		ranking.SendMessage("GetRankAsync",(object)pArg);	//Call GetRankAsync
	}	
	
	//Callback(Async processing of GetRankAsync is finished)
	public void OnDownload(bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKINGRESULT result)
	{
		uint neterrcode = asyncResult.netErrCode;
		int returncode = asyncResult.returnCode;
	
		downloading=false;
		downloadComplete=true;
		downloadError = ret==false && testDownloadSuccess==false;
		
		// If NEX connection issue then log out and have another go at logging in.
		if (ret == false && testDownloadSuccess==false)
		{
			// This code means the category has no rankings yet; a single placeholder row is shown
			// without an error dialog.
			if (neterrcode == 0x1030F1) // No ranking data on first commencing game
			{
				Debug.Log("Leaderboard Error on first time pulling score: " + neterrcode);
				PlayerPrefs.SetInt(LEADERBOARD_UPLOAD_ + categoryString, 0);
				WiiUSaveWrapper.Save();
				
				Debug.Log("Leaderboard: Set entries to show single default value");
				positionData = new int[1];
				// Categories above 99 are labelled as times, others as scores.
				namesData = new string[1]{"No " + (mCategory > 99 ? "Times" : "Scores") + " Posted Yet"};
				scoreData = new int[1]{0};
				
				//Not designed to show user error on starting a game
				Debug.Log("Leaderboard: Do not show error to user");
				RefreshData();
				downloadErrorNoData=true;
			}
			else // Error on downloading leaderboard data
			{
				Debug.Log("Leaderboard: download error");
				ShowError((int)neterrcode,string.Empty);
			}
			
			nInit=true;
			CheckNEX();
		}
		else
		{
			Debug.Log ("Leaderboard: Download successful!");
				
			// Parsing is skipped when the player has left the leaderboard, leaving the arrays
			// null.
			if (UserMovedOn()==false)
			{
				Debug.Log ("Leaderboard: Parsing downloaded data...");
				ParseDownloadData(result);
			}
		}
	}
	
	public void ParseDownloadData(WiiUNexPlugin.WUNP_RANKINGRESULT result)
	{
		//Checking downloaded RANK data
		List<WiiUNexPlugin.WUNP_RANKINGRANKDATA> rankDataList = result.rankDataList;
		
		// All three arrays have the rank list's length and are filled by the same index.
		namesData = new string[result.rankDataList.Count];
		positionData = new int[result.rankDataList.Count];
		scoreData = new int[result.rankDataList.Count];
		
		uint returnedTopPosition = 0;	//position of first rankdata (should still always be 1)	
		uint returnedBottomPosition = 0; //position of last rankdata
		uint playerPosition = 0;
		int currentUserPID =0;
		WiiUAccountSystemPlugin.GetPrincipalId(ref currentUserPID, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
		for (int i=0;i < result.rankDataList.Count;i++)
		{
			
			string playerName = string.Empty;
			// For the current player, the local Mii name wins over the server copy; a mismatch or
			// absence schedules a re-upload of the name.
			bool thisPlayer = (result.rankDataList[i].principalId == currentUserPID);
			if (thisPlayer)
			{
				if (result.rankDataList[i].commonData!=null)
				{
					playerName = Encoding.Unicode.GetString(result.rankDataList[i].commonData.ToArray());
					Debug.Log ("Leaderboard: Downloaded Common data: string: " + playerName + " hash: " + playerName.GetHashCode());
					if (IsPlayer(playerName)==false)
					{
						Debug.Log ("Leaderboard: Common data does not match local - Use local name this time and set to upload name in future");
						WiiUAccountSystemPlugin.GetMiiName(ref playerName, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
						PlayerPrefs.SetInt(LEADERBOARD_FIRST_UPLOAD,0);
						WiiUSaveWrapper.Save();
					}			
				}
				else
				{
					Debug.Log ("Leaderboard: No common data. Getting player name locally this time and set to upload name in future");
					
					WiiUAccountSystemPlugin.GetMiiName(ref playerName, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
					//Lets try again next time 
					PlayerPrefs.SetInt(LEADERBOARD_FIRST_UPLOAD,0);
					WiiUSaveWrapper.Save();
				}
				playerIndex = i;
				
			}
			else if (result.rankDataList[i].commonData!=null)
			{
				playerName = Encoding.Unicode.GetString(result.rankDataList[i].commonData.ToArray());
				if (playerName == null || playerName == string.Empty)
				{
					Debug.Log ("Leaderboard: Warning! other player score is missing common data!");
				}
			}
			else
			{
				Debug.Log ("Leaderboard: Warning! other player score is missing common data!");
			}
			
			// Top and bottom positions are tracked as min/max of order through float, so very
			// large orders can lose precision; the results are not stored.
			returnedBottomPosition = (uint)UnityEngine.Mathf.Max((float)result.rankDataList[i].order , (float)returnedBottomPosition);
			if (i==0)
			{
				returnedTopPosition = returnedBottomPosition;
			}
			else
			{
				returnedTopPosition = (uint)UnityEngine.Mathf.Min((float)result.rankDataList[i].order,(float)returnedTopPosition);
			}
			
			positionData[i] = (int)(result.rankDataList[i].order);
			namesData[i] = playerName;
			scoreData[i] = (int)result.rankDataList[i].score;
		}
	}
	
	protected override bool IsPlayer(string playerName)
	{
		// The local Mii name is fetched once and cached; an empty name is fetched again on every
		// call.
		if (localPlayerName==string.Empty)
		{
			WiiUAccountSystemPlugin.GetMiiName(ref localPlayerName, WiiUAccountSystemPlugin.GetCurrentAccountSlotNumber());
		}
		
		return playerName == localPlayerName;
	}
	
	public override string ShareButtonLabel()
	{
		if (wiiuPostToMiiverse!=null)
		{
			return wiiuPostToMiiverse.ShareButtonLabel();
		}
		else
		{
			Debug.Log("Leaderboard::ShareButtonLabel: wiiuPostToMiiverse==null. Do not show post to miiverse button");
			return string.Empty;
		}
	}
	
	public void PostToMiiverse()
	{
		if (wiiuPostToMiiverse!=null)
		{
			wiiuPostToMiiverse.PostToMiiverse();
		}
		else
		{
			Debug.Log("Leaderboard::PostToMiiverse: wiiuPostToMiiverse==null. Cannot post to miiverse");
		}
	}
}
