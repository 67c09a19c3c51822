/*
 * Implements a key pickup that, when collected, flips the state of every live lock whose key index
 * it lists. Each key holds lock positions and a list of lock key indices with no repeats, filled
 * from the level string or through AddTarget and AddLockKeyIndex. All live keys sit in a shared
 * static list used for duplicate removal and mass resets.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;

public class KeyTile : BaseTile
{
	#region Lists
	public static List<KeyTile> KeyTiles = new List<KeyTile>(); 
	private List<Vector2> mTargets = new List<Vector2>();
	private List<int> mLocks = new List<int>();
	#endregion

	#region Vars
	private Vector3 keyPosition;
	/// <summary>
	/// Stays -1 until SetRotateTarget copies an index from a RotateTile.
	/// </summary>
	private int keyIndex = -1;
	#endregion

	#region Properties
	public int KeyIndex {
		get {
			return keyIndex;
		}
	}

	public List<Vector2> Targets {
		get {
			return mTargets;
		} 
		set {
			mTargets = value;
		}
	}
	
	public List<int> Locks {
		get {
			return mLocks;
		} 
		set {
			mLocks = value;
		}
	}
	#endregion
	
	#region Built-in
	protected override void Start ()
	{
		base.Start ();
		Reset();
		InitAnimator();
		
		if(KeyTiles != null)
		 	KeyTiles.Add(this);
		
		CanSelect = true;
		CleanDuplicates();
	}
	#endregion

	#region Private Funcs
	public override void CleanDuplicates()
	{
		for(int i = 0; i < KeyTiles.Count; i++)
		{
			if(KeyTiles[i] != this)
			{
				if(KeyTiles[i].transform.position.x == transform.position.x)
				{
					if(KeyTiles[i].transform.position.y == transform.position.y)
					{
						this.Erase();
					}
				}
			}
		}
	}

	void OnDestroy() 
	{
		if(KeyTiles != null)
			KeyTiles.Remove(this);
	}
	#endregion

	#region Public Methods
	public override void InstantiateTile(GameTile pGameTile)
	{
		if(pGameTile != null && pGameTile.Idx == GameTile.KEY_TILE) 
		{
			Reset ();
			Index = GameTile.KEY_TILE;
			transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * 0.48f * -1 ,transform.position.z);
			
			if(!string.IsNullOrEmpty(pGameTile.P))
			{
				// P holds '|'-separated "keyIndex,x,y" entries, e.g. "2,1.5,3|4,0,1" links locks 2
				// and 4. Entries without exactly three fields are skipped, and a repeated key
				// index is stored once.
				string[] arrTargetLocks = pGameTile.P.Split('|');
				
				if(arrTargetLocks != null)
				{
					foreach(string lLockItem in arrTargetLocks)
					{
						string[] lLockObjects = lLockItem.Split(',');
						
						if(lLockObjects != null && lLockObjects.Length == 3)
						{
							int lKeyIdx = Convert.ToInt32(lLockObjects[0]);
							float lX = (float)Convert.ToDouble(lLockObjects[1], CultureInfo.InvariantCulture);
							float lY = (float)Convert.ToDouble(lLockObjects[2], CultureInfo.InvariantCulture);	
							
							mTargets.Add(new Vector2(lX, lY));
							if(!Locks.Contains(lKeyIdx))
								Locks.Add(lKeyIdx);
						}
					}
				}
			}
			Rotation = pGameTile.R;
			SetRotation();
		}
	}
	
	public override void Destroy ()
	{
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null)
			sr.enabled = false;
	}
	
	public override void Reset ()
	{
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
	    if(sr != null)
	    {
			sr.enabled = true;
		}
	}

	public static void MassReset (bool pOnlyDead = true)
	{
		foreach(KeyTile lKeyTile in KeyTiles)
		{
			if(!pOnlyDead || !lKeyTile.IsAlive)
				lKeyTile.Reset();
		}
	}
	
	public override void InitAnimator()
	{
		base.InitAnimator();
	}
	
	/// <summary>
	/// SwitchState(false) toggles rather than opens, so a lock that is already open would close.
	/// Because mLocks holds each index once, each matching lock flips once per call.
	/// </summary>
	public void UnlockTiles()
	{
		foreach(LockTile lTile in LockTile.LockTiles)
		{
			if(lTile.IsAlive)
			{
				foreach(int lKeyIdx in mLocks)
				{
					if(lTile.KeyIndex == lKeyIdx)
						lTile.SwitchState(false);
				}
			}
		}
	}
	
	public void ResetTarget()
	{
		// Builds fresh lists rather than clearing the old ones, so a list obtained earlier through
		// Targets or Locks keeps its contents.
		mTargets = new List<Vector2>();
		mLocks = new List<int>();
	}
	
	public void AddTarget(LockTile pTarget)
	{
		bool lIgnore = false;
		// Matches positions exactly on x and y, so a lock already listed is not added twice.
		foreach(Vector2 lTarget in mTargets)
		{
			if(lTarget.x == pTarget.transform.position.x )
			{
				if(lTarget.y == pTarget.transform.position.y)
				{
					lIgnore = true;
				}	
			}
		}
		
		if(!lIgnore)
		{
			mTargets.Add(new Vector2(	pTarget.transform.position.x,
			                            pTarget.transform.position.y));
		}	
	}
	
	internal void AddLockKeyIndex( LockTile pLockTile )
	{
		bool lIgnore = false;
		foreach(int lKeyIdx in mLocks)
		{
			if(lKeyIdx == pLockTile.KeyIndex )
			{
				lIgnore = true;
			}	
		}
		
		if(!lIgnore)
		{
			mLocks.Add(pLockTile.KeyIndex);
		}	
	}
	
	/// <summary>
	/// Stores the rotate tile's position and its KeyIndex, which the KeyIndex property then
	/// returns.
	/// </summary>
	internal void SetRotateTarget( RotateTile pRotateTile )
	{
		keyPosition = pRotateTile.transform.position;
		keyIndex = pRotateTile.KeyIndex;
	}
	#endregion
}
