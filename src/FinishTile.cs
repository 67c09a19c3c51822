/*
 * Finish tile that registers in FinishTiles on Start and erases itself if another finish tile
 * already sits at its position; with the base Erase it leaves the list only in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;



public class FinishTile : BaseTile {

	public static List<FinishTile> FinishTiles= new List<FinishTile>();


	
	protected override void Start() {
		base.Start();
		Reset();
		InitAnimator();
		if(FinishTiles != null)
			FinishTiles.Add(this);
		
		CleanDuplicates();
	}
	
	public override void CleanDuplicates(){
		// The tile whose Start runs later finds the earlier one in the list and erases itself, so
		// the one whose Start ran first survives.
		for( int i = 0 ; i < FinishTiles.Count; i++){
			if(FinishTiles[i] != this){
				if(FinishTiles[i].transform.position.x == transform.position.x){
					if(FinishTiles[i].transform.position.y == transform.position.y){
						Erase();
					}
				}
			}
		}
	}
	
	private void OnDestroy() {
		if(FinishTiles != null)
			FinishTiles.Remove(this);
	}
	
	public override void InstantiateTile(GameTile pGameTile){
		if( pGameTile == null ) return;
		if(pGameTile.Idx != GameTile.FINISH_TILE) return;
		Reset();
		Index = GameTile.FINISH_TILE;
		// X 1, Y 1 places the tile at (0.48, -0.48).
		transform.position = new Vector3 (pGameTile.X * 0.48f, pGameTile.Y * -0.48f, transform.position.z);
		Rotation = pGameTile.R;
		SetRotation();
	}
	
	
	public override void Destroy(){
		
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null){
			sr.enabled = false;
		}
	}
	
	public override void Reset(){
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null){
			sr.enabled = true;
		}
		
	}
	
	/// <summary>
	/// With the default pOnlyDead only dead finish tiles are reset; false resets every one.
	/// </summary>
	public static void MassReset(bool pOnlyDead = true){
		foreach ( FinishTile ct in FinishTiles ){
			if(!pOnlyDead || !ct.IsAlive) ct.Reset();
		}
	}
	
	public override void InitAnimator() {
		base.InitAnimator();
	}

	/// <summary>
	/// Empty, so the one-second rule never switches the animator off while visible.
	/// </summary>
	public override void ToggleAnim(bool _animOn)
	{
	}
}
