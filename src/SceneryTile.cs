/*
 * A decorative tile whose sprite comes from the current world and the level's property string. It
 * joins the static SceneryTiles list only in InstantiateTile and leaves it in OnDestroy.
 * CleanDuplicates does nothing, so overlapping scenery tiles are all kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneryTile : BaseTile
{
	public int spriteID;
	public static List<SceneryTile> SceneryTiles = new List<SceneryTile>();
	protected override void Start ()
	{
		base.Start();
		Reset();
	}
	
	protected override void Update ()
	{
		base.Update();
	}
	
	public override void CleanDuplicates ()
	{

	}

	void OnDestroy()
	{
		if ( (object)SceneryTiles != null )
		{
			SceneryTiles.Remove(this);
		}
	}
	
	public override void InstantiateTile (GameTile pGameTile)
	{
		if ( pGameTile != null)
		{
			if ( pGameTile.Idx == GameTile.SCENERY_TILE )
			{
				Reset();
				
				Index = GameTile.SCENERY_TILE;
				
				transform.position = new Vector3( (pGameTile.X * 0.48f), (pGameTile.Y * 0.48f *-1), transform.position.z);

				string[] splitArr = pGameTile.P.Split(',');	
				
				tk2dSprite sp = gameObject.GetComponentInChildren<tk2dSprite>();
				if ( sp != null )
				{
					int worldIndex = 1;
					// The saved current level supplies the world only when its index is above 0.
					// The tutorial forces world 1, and anything below 1 is raised to 1.
					if(SaveLoadManagerRefresh.Instance != null && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData!=null && SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel > 0)		
						worldIndex = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].WorldIndex;
					if(GameManagerRefresh.Instance.isTutorial) worldIndex = 1;
					
					if(worldIndex<1) worldIndex = 1;
					
					spriteID = Convert.ToInt32(splitArr[0]);
					// The first property field names the sprite inside the world folder, so world
					// 3 and field '12' give 'World_3/12'. An optional non-empty second field sets
					// the sorting layer.
					sp.SetSprite("World_"+worldIndex+"/"+splitArr[0]);
					
					if (splitArr.Length > 1)
					{
						if (splitArr[1] != null && splitArr[1] != "")
						{
							sp.GetComponent<Renderer>().sortingLayerName = splitArr[1];
						}
					}
				}
				
				if ( (object)SceneryTiles != null )
				{
				    SceneryTiles.Add(this);
				}
				
				Rotation = pGameTile.R;
				
				SetRotation();
			}
		}
	}
}
