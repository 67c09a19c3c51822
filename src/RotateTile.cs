/*
 * A map tile that, once a player touches it, passes a 90-degree turn to the player and camera and
 * calls SwitchState(false) on the LockTile instances whose key indices it holds. Each started tile
 * registers in the static RotateTiles list. CleanDuplicates scans that list for positions, and
 * MassReset walks it to revive tiles. InstantiateTile fills the target points, lock keys and turn
 * direction from the level's property string. The collision script then reads RotateDirection,
 * calls UnlockTiles and calls Destroy to mark the tile used.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class RotateTile : BaseTile
{
	// Auxiliary variables
	private int	rotateDirection = 0;
	private			int		keyIndex = -1;
	
	// locks
	private List<int>				mLocks = new List<int>();
	
	// Target Points
	private List<Vector2>			mTargets = new List<Vector2>(); 
	
	public int RotateDirection { get { return rotateDirection; } set { rotateDirection = value;  } }
	public int KeyIndex { get { return keyIndex; } }
	public List<Vector2> Targets { get { return mTargets; } set { mTargets = value; } }
	public List<int> Locks { get { return mLocks; } set { mLocks = value; } }
	
	public static List<RotateTile> RotateTiles = new List<RotateTile>();
	public static int IndexManager = 2000;
	
	protected override void Start()
	{
		base.Start();
		
		Reset();
		
		InitAnimator();
		
		if ( (object)RotateTiles != null )
		{
			RotateTiles.Add(this);
		}
		
		CanSelect = true;
		
		// The tile registers before this check, so a newly started tile sees every earlier tile
		// and skips itself. It then erases itself if an earlier tile sits at exactly the same x
		// and y.
		CleanDuplicates();
	}
	
	public override void CleanDuplicates()
	{
		for ( int i=0; i<RotateTiles.Count; i++)
		{
			if ( RotateTiles[i] != this )
			{ if ( RotateTiles[i].transform.position.x == this.transform.position.x )
				{ if ( RotateTiles[i].transform.position.y == this.transform.position.y )
					{
						Erase();
					}
				}
			}
		}
	}
		
	void OnDestroy()
	{
		if ( (object)RotateTiles != null )
		{
		    RotateTiles.Remove(this);
		}
	}
    
	public override void InstantiateTile(GameTile pGameTile)
	{
		if ( pGameTile != null)
		{
			if ( pGameTile.Idx == GameTile.ROTATE_TILE )
			{
				Reset();
				
				Index = GameTile.ROTATE_TILE;
				
				// Grid cells are 0.48 units apart and grid Y grows downward, so cell (3,2) lands
				// at (1.44, -0.96); z is kept.
				transform.position = new Vector3( (pGameTile.X * 0.48f), (pGameTile.Y * 0.48f *-1), transform.position.z);
				
				if ( pGameTile.P != null && pGameTile.P != string.Empty )
				{
					// Entries are split by '|' and each is 'key,x,y,direction'. For example
					// '3,1.5,-2,1|4,0,0,0' adds targets (1.5,-2) and (0,0) and locks 3 and 4. It
					// leaves direction 0, because each entry overwrites the direction.
					string[] _levelDesignXmlTileElements = pGameTile.P.Split('|');
					
					if ( _levelDesignXmlTileElements != null )
					{
						string[] _levelDesignXmlTileElementProperty = null;

						for ( int i=0; i<_levelDesignXmlTileElements.Length; i++)
						{
							_levelDesignXmlTileElementProperty = _levelDesignXmlTileElements[i].Split(',');
							
							// Entries without exactly four fields are skipped before parsing.
							if ( _levelDesignXmlTileElementProperty == null || _levelDesignXmlTileElementProperty.Length != 4 )
								continue;
							
							int pKeyIndex = Convert.ToInt32(_levelDesignXmlTileElementProperty[0]);
							
							float pX = (float)Convert.ToDouble(_levelDesignXmlTileElementProperty[1], CultureInfo.InvariantCulture);
							float pY = (float)Convert.ToDouble(_levelDesignXmlTileElementProperty[2], CultureInfo.InvariantCulture);
							// Parsed as a double and then truncated, so '1.0' gives 1; the
							// collision script treats any value but 1 as a left turn.
							rotateDirection = (int)Convert.ToDouble(_levelDesignXmlTileElementProperty[3], CultureInfo.InvariantCulture);
							
							if ( _levelDesignXmlTileElementProperty != null && _levelDesignXmlTileElementProperty.Length == 4 )
							{
								// Entries append to whatever the lists already hold; Reset does
								// not clear them, only ResetTarget does.
								mTargets.Add( new Vector2( (pX), (pY) ) );

								if ( !Locks.Contains( pKeyIndex ) )
									Locks.Add( pKeyIndex );
							}
						}
					}
				}

				Rotation = pGameTile.R;
				
				SetRotation();
			}
		}
	}

	/// <summary>
	/// Only marks the tile used; unlike the save tile's Destroy, the sprite stays visible.
	/// </summary>
	public override void Destroy() { IsAlive = false; }

	public override void Reset()
	{
		IsAlive = true;
		
		SpriteRenderer _sr = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (_sr != null)
            _sr.enabled = true;
	}
	
	/// <summary>
	/// With the default argument only used tiles are revived; passing false resets every registered
	/// tile.
	/// </summary>
	public static void MassReset(bool pOnlyDead = true)
	{
		foreach ( RotateTile _tile in RotateTiles )
		{
			if ( (!pOnlyDead) || (pOnlyDead && !_tile.IsAlive) )
				_tile.Reset();
		}
	}
	
	public override void InitAnimator()
	{
		base.InitAnimator();
		
		if ( anim != null)
		{
			// Directions other than 0 and 1 leave the animator parameter unchanged.
			if( rotateDirection == 0 )
			{
				anim.SetInteger("rotateDirection", 0);
			}
			else if (rotateDirection == 1)
			{
				anim.SetInteger("rotateDirection", 1);
			}
		}
	}
	
	public void ResetTarget()
	{
		mTargets = new List<Vector2>();
		mLocks = new List<int>();
	}
	
	public void AddTarget(LockTile pTarget)
	{
		bool _update = false;
			
		// Matching uses exact float equality of x and y, so a lock at a position already listed is
		// not added again.
		foreach ( Vector2 v in mTargets )
		{
			if ( v.x == pTarget.transform.position.x )
			{
				if ( v.y == pTarget.transform.position.y )
				{
					_update = true;
				}
			}
		}
		
		if (!_update)
			mTargets.Add( new Vector2((pTarget.transform.position.x), (pTarget.transform.position.y) ) );
	}

	internal void AddLockKeyIndex(LockTile pLockTile)
	{
		bool _update = false;
		
		foreach ( int l in mLocks)
		{
			if ( l == pLockTile.KeyIndex )
			{
				_update = true;
			}
		}
		
		if (!_update)
			mLocks.Add(pLockTile.KeyIndex);
	}
	
	/// <summary>
	/// Dead lock tiles are skipped. A live one whose KeyIndex appears in Locks gets
	/// SwitchState(false) once for each matching entry.
	/// </summary>
	public void UnlockTiles()
	{
		for ( int i=0; i < LockTile.LockTiles.Count ; i++)
		{
			LockTile p = LockTile.LockTiles[i];
			
			if ( p.IsAlive == true )
			{
				foreach ( int k in Locks )
				{
					if ( p.KeyIndex == k )
					{
						p.SwitchState(false);
					}
				}
			}
		}
	}

	public override void ToggleAnim (bool _animOn)
	{
	}
}
