/*
 * A wall tile whose sprite is the frame named 0 in the current world's folder. It joins the static
 * WallTiles list in InstantiateTile, not in Start. Erase removes it from that list before the base
 * erase runs, so an erased duplicate no longer counts in later CleanDuplicates scans.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallTile : BaseTile
{
	public static List<WallTile> WallTiles = new List<WallTile>();
	
	protected override void Start ()
	{
		base.Start();
		
		Reset();
		
		InitAnimator();
		
		CleanDuplicates();
	}
	
	public override void CleanDuplicates ()
	{
		for ( int i=0; i<WallTiles.Count; i++)
		{
			if ( WallTiles[i] != this )
			{ if ( WallTiles[i].transform.position.x == this.transform.position.x )
				{ if ( WallTiles[i].transform.position.y == this.transform.position.y )
					{
						Erase();
					}
				}
			}
		}
	}
    
	public override void Erase ()
	{
		WallTiles.Remove(this);
		
		base.Erase();
	}
    
	public override void InstantiateTile (GameTile pGameTile)
	{
		if ( pGameTile != null)
		{
			if ( pGameTile.Idx == GameTile.WALL_TILE )
			{
				Reset();
				
				Index = GameTile.WALL_TILE;
				
				transform.position = new Vector3( (pGameTile.X * 0.48f), (pGameTile.Y * 0.48f *-1), transform.position.z);
				tk2dSprite sp = gameObject.GetComponentInChildren<tk2dSprite>();
				if ( sp != null )
				{
					int worldIndex = 1;
					// The world is chosen as for scenery: the saved level is used only above index
					// 0, the tutorial forces 1, and the result is at least 1. For example, world 2
					// gives sprite 'World_2/0'.
					if(SaveLoadManagerRefresh.Instance != null && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData!=null && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel > 0)		
						worldIndex = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
					
					if(GameManagerRefresh.Instance.isTutorial) worldIndex = 1;
					
					if(worldIndex<1) worldIndex = 1;
					
					sp.SetSprite("World_"+worldIndex +"/"+ 0);
				}
				
				// Adding to tile list
				if ( (object)WallTiles != null )
				{
				    WallTiles.Add(this);
				}
			}
		}
	}
}
