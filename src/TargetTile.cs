/*
 * A tile that stores a parent type, a speed and a delay, and shows its sprite only while the game
 * is not running. It joins the static TargetTiles list in Start and leaves it in OnDestroy.
 * CleanDuplicates makes a later tile at the exact position of an earlier one erase itself.
 * InstantiateTile reads the settings and removes the box collider. AddSpeed and AddDelay keep the
 * values within fixed ranges, and ResetTarget restores speed 1 and delay 0.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class TargetTile : BaseTile
{
	private const int TELEPORT_TILE = 1;
	private const int HURT_TILE = 2;
	
	// Auxiliary variables
	private int			mParentType;
	public float			mDelay = 0f;
	public float			mSpeed = 1f;
	
	public int ParentType { get { return mParentType; } set { mParentType = value; } }
	public float Speed { get { return mSpeed; } set { mSpeed = value; } }
	public float Delay { get { return mDelay; } set { mDelay = value; } }
	
	public static List<TargetTile> TargetTiles = new List<TargetTile>();
	
	protected override void Start()
	{
		base.Start();
		
		Reset();
		
		InitAnimator();
		
		if ( (object)TargetTiles != null )
		{
			TargetTiles.Add(this);
		}
		
		CanSelect = true;
		
		CleanDuplicates();
	}
	
	void OnTriggerEnter2D(Collider2D pOther)
	{
	}
	
	void OnDestroy()
	{
		if ( (object)TargetTiles != null )
		{
		    TargetTiles.Remove(this);
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Checked every frame: the sprite is hidden during play and enabled again once play stops.
		// This also undoes the hiding done in InstantiateTile.
		if( GameManagerRefresh.Instance.IsGameRunning)
		{
			gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
		}
		else if(!gameObject.GetComponentInChildren<SpriteRenderer>().enabled)
		{
			gameObject.GetComponentInChildren<SpriteRenderer>().enabled = true;
		}
	}
	
	public override void CleanDuplicates()
	{
		for ( int i=0; i<TargetTiles.Count; i++)
		{
			if ( TargetTiles[i] != this )
			{ if ( TargetTiles[i].transform.position.x == this.transform.position.x )
				{ if ( TargetTiles[i].transform.position.y == this.transform.position.y )
					{
						Erase();
					}
				}
			}
		}
	}
	
	public void ResetTarget()
	{
		mSpeed = 1f;
		
		mDelay = 0f;
	}
	
	public void AddSpeed(float pSpeed)
	{
		mSpeed += pSpeed;
		
		// Speed is clamped to 1..10, so 9.5 plus 2 gives 10 and 3 minus 5 gives 1.
		if ( mSpeed <= 1f ) mSpeed = 1f;
		if ( mSpeed > 10f ) mSpeed = 10f;
	}

	public void AddDelay(float pDelay)
	{
		mDelay += pDelay;
		
		// Delay is clamped to 0..5, so 4 plus 3 gives 5 and 1 minus 2 gives 0.
		if ( mDelay <= 0f ) mDelay = 0f;
		if ( mDelay > 5 ) mDelay = 5f;
	}
	
	#region implemented abstract members of BaseTile
	public override void InstantiateTile (GameTile pGameTile)
	{
		if ( pGameTile != null)
		{
			if ( pGameTile.Idx == GameTile.TARGET_TILE )
			{
				Reset();
				
				Index = GameTile.TARGET_TILE;
				
				// The fields are parent type, speed and an optional delay. Speed goes through
				// Convert.ToInt32, so it must be an integer string, while the delay is parsed with
				// the invariant culture.
				string[] _levelDesignXmlTileElementProperty = pGameTile.P.Split(',');
				
				if ( _levelDesignXmlTileElementProperty!= null && _levelDesignXmlTileElementProperty.Length > 0 )
				{
					ParentType = Convert.ToInt32( _levelDesignXmlTileElementProperty[0] );
					
					mSpeed = Convert.ToInt32( _levelDesignXmlTileElementProperty[1] );
					
					if ( _levelDesignXmlTileElementProperty.Length > 2 )
					{
						mDelay = (float)Convert.ToDouble( _levelDesignXmlTileElementProperty[2], CultureInfo.InvariantCulture );
					}
				}
				
				transform.position = new Vector3((pGameTile.X * 0.48f), (pGameTile.Y * 0.48f *-1), transform.position.z);
				
				// With the collider removed, this tile receives no trigger events after setup.
				Destroy(GetComponent<BoxCollider2D>());
				gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
			}
		}
	}

	public override void Destroy ()
	{
		IsAlive = false;
		
		SpriteRenderer _sr = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (_sr != null)
            _sr.enabled = false;
	}
	
	public override void Reset ()
	{
		IsAlive = true;
		
		SpriteRenderer _sr = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (_sr != null)
            _sr.enabled = true;
	}
	#endregion
}
