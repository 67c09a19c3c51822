/*
 * Boost pickup that registers in BoostTiles on Start, erases itself if another boost tile already
 * sits at its position, and unregisters in Erase or OnDestroy. Destroy only clears IsAlive, so a
 * used boost stays drawn until Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoostTile : BaseTile {
		
	
	public static List<BoostTile> BoostTiles= new List<BoostTile>();
	protected override void Start()
	{
		base.Start();
		Reset();
		InitAnimator();
		if (BoostTiles != null)
			BoostTiles.Add(this);
		
		CleanDuplicates();
	}

	public override void CleanDuplicates()
	{
		for (int i = 0; i < BoostTiles.Count; i++)
		{
			if (BoostTiles[i] != this)
			{
				if (BoostTiles[i].transform.position.x == transform.position.x)
				{
					if (BoostTiles[i].transform.position.y == transform.position.y)
					{
						Erase();
					}
				}
			}
		}
	}
	
	private void OnDestroy()
	{
		if (BoostTiles != null)
			BoostTiles.Remove(this);
	}
	
	public override void Erase()
	{
		if (BoostTiles != null)
			BoostTiles.Remove(this);
		base.Erase();
	}
	
	public override void InstantiateTile(GameTile pGameTile)
	{
		if (pGameTile == null) return;
		if (pGameTile.Idx != GameTile.BOOST_TILE) return;
		Reset();
		Index = GameTile.BOOST_TILE;
		// Grid cells are scaled by 0.48 with y inverted: X 3, Y 2 gives position (1.44, -0.96),
		// keeping the current z.
		transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * -0.48f, transform.position.z);
		Rotation = pGameTile.R;
		SetRotation();
	}
	
	
	public override void Destroy()
	{
		IsAlive = false;
		
	}
	
	public override void Reset()
	{
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if (sr != null)
		{
			sr.enabled = true;
		}
		
	}
	
	/// <summary>
	/// With the default pOnlyDead only spent tiles are reset; false resets all of them.
	/// </summary>
	public static void MassReset(bool pOnlyDead = true)
	{
		for (int i = 0; i < BoostTiles.Count; i++)
		{
			if (!pOnlyDead || !BoostTiles[i].IsAlive)
			{
				BoostTiles[i].Reset();
			}
		}
	}
	
	public override void InitAnimator()
	{
		base.InitAnimator();
		
	}

	/// <summary>
	/// Left empty, so animOn stays true and the one-second rule never switches the animator off
	/// while visible.
	/// </summary>
	public override void ToggleAnim(bool _animOn)
	{
	}
}
