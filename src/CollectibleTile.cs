/*
 * Collectible cog whose type, read from GameTile.P, sets both its points value and its animator
 * sprite. It registers in CollectibleTiles on Start and erases itself if another collectible
 * already sits at its position; Destroy hides it and Reset shows it again. MassReset reapplies the
 * animator after Reset so the worth matches cogValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectibleTile : BaseTile {
	
	private const int LOW = 100;
	private const int MEDIUM = 500;
	private const int HIGH = 1000;
	public int cogValue;
	/// <summary>
	/// Points awarded on collection; stays 100 unless SetCogWorth maps cogValue 1 or 2 to 500 or
	/// 1000.
	/// </summary>
	public int cogWorth = 100;

	public static List<CollectibleTile> CollectibleTiles= new List<CollectibleTile>();

	public int CollectionWorth {
		get { return cogWorth; }
	}

	public int CogValue {
		get { return cogValue; }
		set { cogValue = value; }
	}
	
	// Use this for initialization
	protected override void Start() {
		base.Start();
		InitAnimator();
		Reset();
		if(CollectibleTiles != null)
			CollectibleTiles.Add(this);
		CleanDuplicates();
	}

	private void OnDestroy() {
		if(CollectibleTiles != null)
			CollectibleTiles.Remove(this);
	}

	public override void CleanDuplicates(){
		for( int i = 0 ; i < CollectibleTiles.Count; i++){
			if(CollectibleTiles[i] != this){
				if(CollectibleTiles[i].transform.position.x == transform.position.x){
					if(CollectibleTiles[i].transform.position.y == transform.position.y){
						Erase();
					}
				}
			}
		}
	}

	/// <summary>
	/// Removing from the list first keeps other tiles from seeing this one before Unity finishes
	/// destroying it at the end of the frame.
	/// </summary>
	public override void Erase(){
		CollectibleTiles.Remove(this);
		base.Erase();
	}

	public override void InstantiateTile(GameTile pGameTile){
		if( pGameTile == null ) return;
		if(pGameTile.Idx != GameTile.COLLECTIBLE_TILE) return;
		Reset();
		Index = GameTile.COLLECTIBLE_TILE;
		cogValue = -1;
		string[] tempPoints = pGameTile.P.Split(',');
		transform.position = new Vector3 (pGameTile.X * 0.48f, pGameTile.Y * -0.48f, transform.position.z);
		// A non-empty first field is parsed, e.g. "2,0" gives 2; otherwise the whole P string goes
		// to int.Parse, which throws on non-numeric text.
		if(tempPoints.Length > 0 && tempPoints[0].Length > 0){
			cogValue = int.Parse(tempPoints[0]);
		}else{
			cogValue = int.Parse(pGameTile.P);
		}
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
	/// Resets only dead tiles when pOnlyDead is true; resets every tile when it is false.
	/// </summary>
	public static void MassReset(bool pOnlyDead = true){
		for( int i = 0 ; i < CollectibleTiles.Count; i++){
			if(!pOnlyDead || !CollectibleTiles[i].IsAlive){
				CollectibleTiles[i].Reset();
				CollectibleTiles[i].InitAnimator();
			}
		}
	}

	public override void InitAnimator(){
		anim = GetComponentInChildren<Animator>();
		// Worth is only set for a cogValue of 0 or more; at -1 the previous cogWorth is kept.
		if(cogValue > -1)
			SetCogWorth();
		
	}

	private void SetCogWorth(){
		if(anim == null) return;
		switch(cogValue){
			case 0: cogWorth = LOW; anim.SetInteger("sprite_id",0); break;
			case 1: cogWorth = MEDIUM; anim.SetInteger("sprite_id",1); break;
			case 2: cogWorth = HIGH; anim.SetInteger("sprite_id",2); break;
			// An unknown value shows sprite 0 but leaves cogWorth as it was.
			default : anim.SetInteger("sprite_id",0); break;
		}
		

	}
}
