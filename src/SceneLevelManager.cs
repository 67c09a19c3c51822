/*
 * Keeps one persistent instance that builds a level from the path "Levels/{world}/{index}". It
 * does this through a LevelManager created fresh for each load. The synchronous path takes world
 * and index as arguments, while the coroutine reads them from static fields that must be set
 * first. HasLoaded turns true only after generation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLevelManager : MonoBehaviour {

	public LevelManager mLevelManager;
	/// <summary>
	/// Backs Instance; the first object to run Awake claims it.
	/// </summary>
	private static SceneLevelManager mInstance;

	public GameObject GameTilesParent;

	public GameObject wallTilePrefab;
	public GameObject boostTilePrefab;
	public GameObject saveTilePrefab;
	public GameObject finishTilePrefab;
	public GameObject collectibleTilePrefab;
	public GameObject rareCollectibleTilePrefab;
	public GameObject gateTilePrefab;
	public GameObject warpTilePrefab;
	public GameObject sceneryTilePrefab;
	public GameObject reverseTilePrefab;
	public GameObject chronoTilePrefab;
	public GameObject keyTilePrefab;
	public GameObject lockTilePrefab;
	public GameObject targetTilePrefab;
	public GameObject rotateTilePrefab;
	public GameObject hurtTilePrefab;

	public static string asyncWorldName;
	public static int asyncLevelIndex;

	public bool HasLoaded { get; set; }

	public static SceneLevelManager Instance
	{
		get { return mInstance; }
	}

	// Use this for initialization
	void Awake () {
		// A later copy destroys its own object and returns, so the first instance stays.
		if (mInstance != null && mInstance != this)
		{
			Destroy(this.gameObject);
			return;
		}

		mInstance = this;

		DontDestroyOnLoad(this.gameObject);

	}

	void Start () {
		HasLoaded = false;
	}

	void Update () {

	}

	public void LoadLevel(string worldName, int levelIndex) {

		string filePath = string.Empty;
		// For example, world "Forest" and index 3 give "Levels/Forest/3".
		filePath = string.Format("Levels/{0}/{1}", worldName, levelIndex);


		mLevelManager = ScriptableObject.CreateInstance<LevelManager>();
		mLevelManager.LoadTiles (filePath);

		// The prefabs are positional, so their order must match GenerateLevel's parameters; save
		// comes before boost here.
		mLevelManager.GenerateLevel (GameTilesParent,
			wallTilePrefab,
			saveTilePrefab,
			finishTilePrefab,
			boostTilePrefab,
			collectibleTilePrefab,
			rareCollectibleTilePrefab,
			gateTilePrefab,
			warpTilePrefab,
			sceneryTilePrefab,
			reverseTilePrefab,
			chronoTilePrefab,
			keyTilePrefab,
			lockTilePrefab,
			targetTilePrefab,
			rotateTilePrefab,
			hurtTilePrefab);

		HasLoaded = true;
	}

	public IEnumerator LoadLevelAsync()
	{
		string filePath = string.Empty;
		filePath = string.Format("Levels/{0}/{1}", asyncWorldName, asyncLevelIndex);


		mLevelManager = ScriptableObject.CreateInstance<LevelManager>();
		mLevelManager.LoadTiles (filePath);

		// This is cleared after LoadTiles, so the loop below runs at least once.
		mLevelManager.asyncLoadingFinished = false;

		while(!mLevelManager.asyncLoadingFinished)
		{
			// Each pass waits for the nested coroutine to finish before checking the flag again.
			yield return StartCoroutine( mLevelManager.GenerateLevelAsync());
		}

		Debug.Log ("SceneLevelManager: HasLoaded");
		HasLoaded = true;

	}
}
