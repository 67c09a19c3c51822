/*
 * Timed tile that starts as a half-transparent trigger and, once Utilities.Wait reports its timer
 * done during a running game, turns opaque, makes its child collider solid and plays the locked
 * clip. The timer comes from the first field of GameTile.P and can be changed through AddTimer and
 * ResetTarget; Reset and MassReset restart the countdown and restore the trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChronoTile : BaseTile {

	/// <summary>
	/// Countdown value handed to Utilities.Wait; AddTimer keeps it at 1 or above, while ResetTarget
	/// sets it to 0.
	/// </summary>
	private int timer;
	private float waitTimeNow;
	public AudioClip locked;
	
	public int Timer {
		get { return timer; }
		set { timer = value; }
	}

	public static List<ChronoTile> ChronoTiles= new List<ChronoTile>();

	// Use this for initialization
	protected override void Start () {
		base.Start();
		Reset();
		InitAnimator();
		if(ChronoTiles != null)
			ChronoTiles.Add(this);
		// Unlike the base tile, chrono tiles can be selected.
		CanSelect = true;
		CleanDuplicates();
	}

	protected override void Update(){
		base.Update();
		if(GameManagerRefresh.Instance != null) {
			if(GameManagerRefresh.Instance.IsGameRunning && IsAlive){
				// waitTimeNow is passed by reference so Utilities.Wait can update it across
				// frames.
				if(Utilities.Wait(ref waitTimeNow,timer,true)){
					waitTimeNow = 0f;
					Destroy();
					AudioSource a = gameObject.AddComponent<AudioSource>();
					
					if(SaveLoadManagerRefresh.Instance != null){
						if(SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels != null){
							// The saved SFX setting is scaled by 0.1, so a setting of 7 gives
							// volume 0.7; this applies only when GameData.Levels is not null.
							a.volume = (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.SFXVolume * 0.1f);
						}
					}
					a.PlayOneShot(locked, AudioManagerRefresh.SFXVolume);
				}
			}
		}
	}

	public override void CleanDuplicates(){
		for( int i = 0 ; i < ChronoTiles.Count; i++){
			if(ChronoTiles[i] != this){
				if(ChronoTiles[i].transform.position.x == transform.position.x){
					if(ChronoTiles[i].transform.position.y == transform.position.y){
						Erase();
					}
				}
			}
		}
	}

	private void OnDestroy() {
		if(ChronoTiles != null)
			ChronoTiles.Remove(this);
	}

	public override void InstantiateTile(GameTile pGameTile){
		if( pGameTile == null ) return;
		if(pGameTile.Idx != GameTile.CHRONO_TILE) return;
		Reset();
		Index = GameTile.CHRONO_TILE;
		// Only the first comma field is read: P of "5,0" gives timer 5; a non-numeric field makes
		// Convert throw.
		timer = Convert.ToInt32(pGameTile.P.Split(',')[0]);
		
		transform.position = new Vector3 (pGameTile.X * 0.48f, pGameTile.Y * -0.48f, transform.position.z);

		Rotation = pGameTile.R;
		SetRotation();
	}

	public override void Destroy(){
	
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null){
			sr.color = new Color(1,1,1,1f);
		}
		// Turning off isTrigger on the child box makes the expired tile a solid collider.
		BoxCollider2D sc =	GetComponentInChildren<ChronoTileCollision>().GetComponent<BoxCollider2D>();
		sc.isTrigger = false;

		
	}
	
	public override void Reset(){
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		waitTimeNow = 0;
		if(sr != null && sr != null){
			sr.color = new Color(1,1,1,0.5f);
		}
		ChronoTileCollision c = GetComponentInChildren<ChronoTileCollision>();

		if(c != null){
			BoxCollider2D bc = c.GetComponent<BoxCollider2D>();
			if(bc != null){
				bc.isTrigger = true;
			}
		}

	}
	
	/// <summary>
	/// With the default pOnlyDead only dead tiles are reset; false resets every tile.
	/// </summary>
	public static void MassReset(bool pOnlyDead = true){
		for( int i = 0 ; i < ChronoTiles.Count; i++){
			if(!pOnlyDead || !ChronoTiles[i].IsAlive) ChronoTiles[i].Reset();
		}
	}

	public override void InitAnimator(){
		base.InitAnimator();
		
	}
	
	internal void AddTimer(int p){
		timer += p;
		// Clamped so the countdown never drops below 1: timer 3 with p of -5 ends at 1.
		if(timer <= 1){
			timer = 1;
		}
	}


	internal void ResetTarget() {
		timer = 0;
		waitTimeNow = 0f;
	}


	
}
