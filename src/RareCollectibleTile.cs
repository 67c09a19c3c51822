/*
 * Implements a rare collectible worth a fixed bonus that hides when collected and reappears on
 * reset. Start registers a tile only while the shared list is empty, so Start adds at most one
 * tile to it. A tile that shares its position with a listed tile erases itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RareCollectibleTile : BaseTile {
	public static List<RareCollectibleTile> RareCollectibleTiles = new List<RareCollectibleTile>();
	/// <summary>
	/// Default for cogWorth, which CollectionWorth returns; cogValue is separate and starts at 0.
	/// </summary>
	private const int BONUS = 3000;
	public int cogValue;
	public int cogWorth = BONUS;

	#region Properties
	public int CollectionWorth
	{
		get{return cogWorth;}
	}

	public int CogValue
	{
		get { return cogValue;}
		set {cogValue = value;}
	}
	#endregion

	#region Built-in
	protected override void Start ()
	{
		base.Start ();
		InitAnimator();
		Reset();
		if(RareCollectibleTiles != null && RareCollectibleTiles.Count < 1)
			RareCollectibleTiles.Add(this);
		
		CleanDuplicates();
	}
	
	void OnDestroy() 
	{
		if(RareCollectibleTiles != null)
			RareCollectibleTiles.Remove(this);
	}
	#endregion
	
	#region Private Funcs
	public override void CleanDuplicates()
	{
		for(int i = 0; i < RareCollectibleTiles.Count; i++)
		{
			if(RareCollectibleTiles[i] != this)
			{
				if(RareCollectibleTiles[i].transform.position.x == transform.position.x)
				{
					if(RareCollectibleTiles[i].transform.position.y == transform.position.y)
					{
						this.Erase();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the tile from the shared list before the base erase, so later CleanDuplicates or
	/// MassReset calls no longer reach it.
	/// </summary>
	public override void Erase ()
	{
		if(RareCollectibleTiles != null)
			RareCollectibleTiles.Remove(this);
		
		base.Erase ();
	}
	#endregion
	
	#region Public Methods
	public override void InstantiateTile(GameTile pGameTile)
	{
		if(pGameTile != null && pGameTile.Idx == GameTile.RARE_COLLECTIBLE_TILE) {
			Reset();
			Index = GameTile.RARE_COLLECTIBLE_TILE;
			transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * 0.48f * -1 ,transform.position.z);
			Rotation = pGameTile.R;
			SetRotation();
		}
	}
	
	/// <summary>
	/// Clears IsAlive and hides the sprite; the collision script checks IsAlive, so a hidden tile
	/// cannot be collected again.
	/// </summary>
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
			sr.enabled = true;
	}

	/// <summary>
	/// With the default pOnlyDead only dead tiles are reset; false resets every tracked tile.
	/// </summary>
	public static void MassReset (bool pOnlyDead = true)
	{
		for(int i = 0; i < RareCollectibleTiles.Count; i++)
		{
			if(!pOnlyDead || !RareCollectibleTiles[i].IsAlive)
				RareCollectibleTiles[i].Reset();
		}
	}

	/// <summary>
	/// Overridden as empty, so this tile skips the base animator setup.
	/// </summary>
	public override void InitAnimator() {}
	#endregion
}
