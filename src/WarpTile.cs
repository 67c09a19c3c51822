/*
 * A teleport tile holding a destination point and a number of uses. It sits in the static
 * WarpTiles list from Start until OnDestroy, and MassReset revives used tiles. CleanDuplicates
 * makes a later tile at exactly the same spot erase itself. The collision script moves the player
 * to Target and calls Destroy, which spends one use.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class WarpTile : BaseTile
{
	private Vector2		target;
	private int 		useLimit = 0;
	
	public Vector2 Target { get { return target; } }
	public int UseLimit { get { return useLimit; } }
	
	public static List<WarpTile> WarpTiles = new List<WarpTile>();

	// Use this for initialization
	protected override void Start ()
	{
		Reset();
		
		InitAnimator();
		
		if ( (object)WarpTiles != null )
		{
			WarpTiles.Add(this);
		}
		
		CanSelect = true;
		
		CleanDuplicates();
	}
	
	public override void CleanDuplicates()
	{
		for ( int i=0; i<WarpTiles.Count; i++)
		{
			if ( WarpTiles[i] != this )
			{ if ( WarpTiles[i].transform.position.x == this.transform.position.x )
				{ if ( WarpTiles[i].transform.position.y == this.transform.position.y )
					{
						Erase();
					}
				}
			}
		}
	}
	
	public void ResetTarget()
	{
		target = Vector2.zero;
	}
	
	public void SetTarget(Vector2 pTarget)
	{
		target = pTarget;
	}
	
	void OnDestroy()
	{
		if ( (object)WarpTiles != null )
		{
		    WarpTiles.Remove(this);
		}
	}
    
	public override void InstantiateTile (GameTile pGameTile)
	{
		if ( pGameTile != null)
		{
			if ( pGameTile.Idx == GameTile.WARP_TILE )
			{
				Reset();

				Index = GameTile.WARP_TILE;

				string[] _levelDesignXmlTileElementProperty = pGameTile.P.Split(',');
				
				transform.position = new Vector3( (pGameTile.X * 0.48f), (pGameTile.Y * 0.48f *-1), transform.position.z);

				// Fields 0 and 1 are scaled by 0.01 and 1.5, with Y negated, so '200,100' puts the
				// target at (3, -1.5). The use count is read from field 3, so at least four fields
				// are needed.
				target = new Vector2( ( (float.Parse(_levelDesignXmlTileElementProperty[0], CultureInfo.InvariantCulture) * 0.01f) * 1.5f), ( (float.Parse(_levelDesignXmlTileElementProperty[1], CultureInfo.InvariantCulture) * -0.01f) * 1.5f) );
				useLimit = int.Parse( _levelDesignXmlTileElementProperty[3] );

				Rotation = pGameTile.R;
				
				SetRotation();
			}
		}
	}

	#region implemented abstract members of BaseTile
	public override void Destroy ()
	{
		// The tile stays alive until its uses run out: a limit of 2 allows two warps, and a limit
		// of 0 or less ends after the first.
		useLimit--;

		if ( useLimit <= 0 )
			IsAlive = false;
	}
	
	public override void Reset ()
	{
		IsAlive = true;
		
		SpriteRenderer _sr = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (_sr != null)
            _sr.enabled = true;
	}
	#endregion
	
	public static void MassReset (bool pOnlyDead = true)
	{
		foreach ( WarpTile _tile in WarpTiles )
		{
			if ( (!pOnlyDead) || (pOnlyDead && !_tile.IsAlive) )
				_tile.Reset();
		}
	}

	public override void InitAnimator ()
	{
		base.InitAnimator();
	}

	public override void ToggleAnim (bool _animOn)
	{
	}
}
