/*
 * Implements a tile that reverses the world's horizontal direction. Its direction value comes from
 * the level string and also selects its animation. Live tiles sit in a shared static list used for
 * duplicate removal and mass resets.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ReverseTile : BaseTile
{
	#region Lists
	public static List<ReverseTile> ReverseTiles = new List<ReverseTile>(); 
	#endregion

	#region Vars
	/// <summary>
	/// The collision script reads this public field directly: 0 turns the world right, and any
	/// other value turns it left.
	/// </summary>
	public int reverseDirection;
	#endregion


	#region Properties
	public int ReverseDirection {
		get {
			return reverseDirection;
		}
	}
	#endregion
	
	#region Built-in
	protected override void Start ()
	{
		base.Start ();
		Reset();
		InitAnimator();
		
		if(ReverseTiles != null)
		 	ReverseTiles.Add(this);

		CleanDuplicates();
	}
	#endregion

	#region Private Funcs
	public override void CleanDuplicates()
	{
		for(int i = 0; i < ReverseTiles.Count; i++)
		{
			if(ReverseTiles[i] != this)
			{
				if(ReverseTiles[i].transform.position.x == transform.position.x)
				{
					if(ReverseTiles[i].transform.position.y == transform.position.y)
					{
						this.Erase();
					}
				}
			}
		}
	}

	void OnDestroy() 
	{
		if(ReverseTiles != null)
			ReverseTiles.Remove(this);
	}
	#endregion

	#region Public Methods
	public override void InstantiateTile(GameTile pGameTile)
	{
		if(pGameTile != null && pGameTile.Idx == GameTile.REVERSE_TILE) 
		{
			Reset ();
			Index = GameTile.REVERSE_TILE;
			
			// P holds only the direction number, e.g. "1".
			reverseDirection = Convert.ToInt32(pGameTile.P);
			
			transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * 0.48f * -1 ,transform.position.z);
			Rotation = pGameTile.R;
			SetRotation();
		}
	}
	
	public override void Destroy ()
	{
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
	    if(sr != null)
	    {
		}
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
		for(int i = 0; i < ReverseTiles.Count; i++)
		{
			// Destroy only clears IsAlive, so resetting a used tile makes it act on the player
			// again.
			if(!pOnlyDead || !ReverseTiles[i].IsAlive)
				ReverseTiles[i].Reset();
		}
	}
	
	public override void InitAnimator()
	{
		base.InitAnimator();
		
		// Any value other than 0 or 1 leaves the animator's direction parameter unchanged.
		if(reverseDirection == 1)
		{
			anim.SetInteger("direction", 1);	
		}
		else if(reverseDirection == 0)
		{
			anim.SetInteger("direction", 0);	
		}
	}
	
	public override void ToggleAnim (bool _animOn)
	{
		
	}
	#endregion
}
