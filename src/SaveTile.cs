/*
 * A checkpoint tile kept in the static SaveTiles list from Start until OnDestroy. Start registers
 * the tile before CleanDuplicates, so a tile started later at exactly the same x and y erases
 * itself. The collision script marks the tile used and MassReset revives used checkpoints. Destroy
 * and Reset switch the child sprite along with IsAlive.
 */
using System.Collections.Generic;
using UnityEngine;


public class SaveTile : BaseTile
{
	public static List<SaveTile> SaveTiles = new List<SaveTile>();
	
	protected override void Start ()
	{
		base.Start();
		
		Reset();
		
		InitAnimator();
		
		if ( (object)SaveTiles != null )
		{
			SaveTiles.Add(this);
		}
		
		CleanDuplicates();
	}
	
	#region implemented abstract members of BaseTile
	public override void CleanDuplicates ()
	{
		for ( int i=0; i<SaveTiles.Count; i++)
		{
			if ( SaveTiles[i] != this )
			{ if ( SaveTiles[i].transform.position.x == this.transform.position.x )
				{ if ( SaveTiles[i].transform.position.y == this.transform.position.y )
					{
						Erase();
					}
				}
			}
		}
	}
	#endregion
	
	void OnDestroy()
	{
		if ( (object)SaveTiles != null )
		{
		    SaveTiles.Remove(this);
		}
	}
    
	public override void InstantiateTile (GameTile pGameTile)
	{
		if ( pGameTile != null)
		{
			if ( pGameTile.Idx == GameTile.SAVE_TILE )
			{
				Reset();
				
				Index = GameTile.SAVE_TILE;
				
				// Cell coordinates become world units at 0.48 per cell with Y flipped, so cell
				// (2,5) goes to (0.96, -2.4).
				transform.position = new Vector3( (pGameTile.X * 0.48f), (pGameTile.Y * 0.48f *-1), transform.position.z);
							
				Rotation = pGameTile.R;
				
				SetRotation();
			}
		}
	}

	#region implemented abstract members of BaseTile
	public override void Destroy ()
	{
		IsAlive = false;
		
		// If no child renderer is found, only IsAlive changes.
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
	
	/// <summary>
	/// With the default argument only used checkpoints are revived; passing false resets every
	/// one.
	/// </summary>
	public static void MassReset (bool pOnlyDead = true)
	{
		foreach ( SaveTile _tile in SaveTiles )
		{
			if ( !pOnlyDead || !_tile.IsAlive )
				_tile.Reset();
		}
	}
	
	public override void InitAnimator ()
	{
		base.InitAnimator ();
	}

	public override void ToggleAnim (bool _animOn)
	{
	}
}
