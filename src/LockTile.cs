/*
 * Implements a lock block whose state sets whether its collider blocks the player. True gives an
 * opaque sprite and a solid collider; false gives a half-transparent sprite and a trigger
 * collider. mStartState is the state restored on reset. Keys change mState through SwitchState,
 * while Toggle also makes the new state the start state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LockTile : BaseTile
{
	#region Static
	public static List<LockTile> LockTiles = new List<LockTile>();
	/// <summary>
	/// Shared counter that hands out key indices; Start keeps it above every index in use.
	/// </summary>
	public static int IndexManager = 0;
	#endregion
	
	#region Vars
	private int keyIndex;
	private bool mState;
	private bool mStartState;
	#endregion

	#region Properties
	public int KeyIndex {
		get {
			return keyIndex;
		}
	}

	public bool State {
		get {
			return mState;
		}
	}
	#endregion

	#region Built-in
	protected override void Start ()
	{
		base.Start ();
		Reset();
		InitAnimator();
		
		if(LockTiles != null)
		 	LockTiles.Add(this);
		
		CanSelect = true;
		// A negative index takes the next counter value. Otherwise the counter moves past the
		// index: keyIndex 4 with counter 2 sets the counter to 5, so the next automatic index is
		// 6.
		if(keyIndex < 0)
		{
			keyIndex = ++IndexManager;
		}
		else if(IndexManager <= keyIndex)
		{
			IndexManager = keyIndex +1;
		}
		CleanDuplicates();
	}

	void OnTriggerStay2D(Collider2D pOther) {
	}
	#endregion

	#region Private Funcs
	public override void CleanDuplicates()
	{
		for(int i = 0; i < LockTiles.Count; i++)
		{
			if(LockTiles[i] != this)
			{
				if(LockTiles[i].transform.position.x == transform.position.x)
				{
					if(LockTiles[i].transform.position.y == transform.position.y)
					{
						this.Erase();
					}
				}
			}
		}
	}

	void OnDestroy() 
	{
		if(LockTiles != null)
			LockTiles.Remove(this);
	}
	#endregion

	#region Public Methods
	public override void InstantiateTile(GameTile pGameTile)
	{
		if(pGameTile != null && pGameTile.Idx == GameTile.LOCK_TILE) 
		{
			Index = GameTile.LOCK_TILE;
			transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * 0.48f * -1 ,transform.position.z);
			// P is "keyIndex,state", e.g. "3,1" gives key index 3 starting solid; any nonzero
			// state converts to true.
			keyIndex = Convert.ToInt32(pGameTile.P.Split(',')[0]);
			mState = Convert.ToBoolean(Convert.ToInt32(pGameTile.P.Split(',')[1]));
			mStartState = mState;
			Rotation = pGameTile.R;
			SetRotation();
			Reset();
		}
	}
	
	public override void Destroy ()
	{
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null)
			sr.enabled = false;
		
		// Making the collider a trigger lets the player pass through a destroyed lock.
		BoxCollider2D lbc = GetComponentInChildren<BoxCollider2D>();
		if(lbc != null)
		{
			lbc.isTrigger = true;
		}
	}
	
	public void SwitchState(bool pIsetting = false)
	{
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		
		if(sr == null) return;
		
		// With pIsetting true this only reapplies the current state to the sprite and collider;
		// with false it flips the state first.
		if(!pIsetting) mState = !mState;
		
	    if(mState != true)
	    {
			sr.color = new Color(1f,1f,1f, 0.5f);
			BoxCollider2D lbc = GetComponentInChildren<BoxCollider2D>();
			if(lbc != null)
			{
				lbc.isTrigger = true;
			}
		}
	    else
	    {
			sr.color = new Color(1f,1f,1f, 1f);
			BoxCollider2D lbc = GetComponentInChildren<BoxCollider2D>();
			if(lbc != null)
			{
				lbc.isTrigger = false;
			}
		}
	}
	
	public override void Reset ()
	{
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null)
			sr.enabled = true;
		mState = mStartState;
		SwitchState(true);
	}

	public static void MassReset (bool pOnlyDead = true)
	{
		for (int i = 0; i < LockTiles.Count; i++) 
		{
			if (!pOnlyDead || !LockTiles [i].IsAlive) {
				LockTiles [i].Reset ();
				LockTiles [i].mState = LockTiles [i].mStartState;
				LockTiles [i].SwitchState (true);
			}
		}
	}
	
	public override void InitAnimator()
	{
		base.InitAnimator();
	}

	internal void Toggle ()
	{
		SwitchState();
		mStartState = mState;
	}
	#endregion
}
