/*
 * Test driver for the leaderboard UI. It logs two ranking settings at start, then each frame waits
 * until position data exist and dumps one line per row, once. The click handlers clear that
 * once-flag and start a download or a score load, so the next arrival of data is dumped again.
 */
using UnityEngine;

public class WiiULeaderboardTest : MonoBehaviour 
{
	
	public WiiULeaderboardUI wiiuLeaderboardUI;

	/// <summary>
	/// Set after a dump so each request prints once; both click handlers clear it.
	/// </summary>
	bool printed = false;

	void Start()
	{
		Debug.Log("wiiuLeaderboardUI.ranking.m_GameServerId :" + wiiuLeaderboardUI.ranking.m_GameServerId);
		Debug.Log("wiiuLeaderboardUI.ranking.m_AccessKey :" + wiiuLeaderboardUI.ranking.m_AccessKey);
	}	

	void Update()
	{
		if (printed == false)
		{
			if (wiiuLeaderboardUI.PositionData != null)
			{
				Debug.Log("Printing...");
				if (wiiuLeaderboardUI.PositionData != null) Debug.Log("PositionData: " + wiiuLeaderboardUI.PositionData.Length);
				if (wiiuLeaderboardUI.ScoreData != null) Debug.Log("ScoreData: " + wiiuLeaderboardUI.ScoreData.Length);
				if (wiiuLeaderboardUI.NamesData != null) Debug.Log("NamesData: " + wiiuLeaderboardUI.NamesData.Length);
				
				Debug.Log("Data: ");
				
				// Row count follows PositionData; shorter name or score arrays print "null" for
				// the missing cells, e.g. 3 positions and 2 names gives a third row with "null" as
				// its name.
				for (int i=0; i<wiiuLeaderboardUI.PositionData.Length;i++)
				{
					string data = "data: ";
					data += "# ";
					if (wiiuLeaderboardUI.PositionData != null && i < wiiuLeaderboardUI.PositionData.Length) data += wiiuLeaderboardUI.PositionData[i] + " "; else data += "null ";
					data += ": ";
					if (wiiuLeaderboardUI.NamesData != null && i < wiiuLeaderboardUI.NamesData.Length) data += wiiuLeaderboardUI.NamesData[i] + " "; else data += "null ";
					data += ": ";
					if (wiiuLeaderboardUI.ScoreData != null && i < wiiuLeaderboardUI.ScoreData.Length) data += wiiuLeaderboardUI.ScoreData[i] + " "; else data += "null ";
					
					Debug.Log (data);
				}
				printed = true;
			}
		}
	}
	
	/// <summary>
	/// Clearing the flag first makes Update print again once PositionData is non-null after this
	/// download.
	/// </summary>
	public void OnClickDownload()
	{
		printed = false;
		wiiuLeaderboardUI.Reset(true);
		wiiuLeaderboardUI.download=true;
	}
	
	public void OnClickUpload()
	{
		printed = false;
		wiiuLeaderboardUI.LoadTopScores(0, 0, 0u, false);
	}	
	
}
