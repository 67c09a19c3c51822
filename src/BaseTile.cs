/*
 * Shared base for grid tiles that live or die in place. Update throttles the Animator through
 * UpdateAnimOn, stops for off-screen tiles, handles SceneryTile through its tk2dSprite renderer,
 * and otherwise turns colliders on for visible tiles. Reset and Destroy flip IsAlive and the
 * sprite, while Erase removes the GameObject. MassDelete empties every subclass's static list.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class BaseTile : MonoBehaviour {

	protected Animator anim;
	protected BoxCollider2D boxCollider;
	protected CircleCollider2D circleCollider;
	
	protected SpriteRenderer spriteRenderer;

	public int Rotation;

	private tk2dSprite sprite;
	private Renderer sceneryRenderer;

	/// <summary>
	/// Seconds the sprite has been on screen; only BaseTile.Reset sets it back to zero.
	/// </summary>
	private float timeVisible;

	public bool IsAlive {get;set;}

	public int Index {get;set;}

	public bool CanSelect {get; protected set;}

	public abstract void CleanDuplicates();

	public abstract void InstantiateTile(GameTile pGameTile);

	protected virtual void Start(){
		CanSelect = false;
		boxCollider = GetComponentInChildren<BoxCollider2D>();
		circleCollider = GetComponentInChildren<CircleCollider2D>();


	}

	/// <summary>
	/// Off-screen tiles skip all further work; spriteRenderer is looked up lazily because it may not
	/// exist until later.
	/// </summary>
	protected virtual void Update(){
		UpdateAnimOn();
		if(spriteRenderer == null ){
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		}
		if(spriteRenderer != null && !spriteRenderer.isVisible )
			return;
	


		if(this is SceneryTile){
			if(sprite == null)
				sprite = GetComponentInChildren<tk2dSprite>();
			if (sprite == null) return;
			if(sceneryRenderer == null)
				sceneryRenderer =  sprite.GetComponent<Renderer>();
			if( !sceneryRenderer.isVisible )
				return;

			// A live scenery tile's renderer is switched off the first time it is seen.
			if(IsAlive && sceneryRenderer.enabled)
				sceneryRenderer.enabled = false;
			
			return;
		}

		if(spriteRenderer == null)
			return;
		// Reaching this point means the sprite is visible, so both assignments turn the colliders
		// on.
		if(boxCollider != null)
			boxCollider.enabled = spriteRenderer.isVisible;
		if(this != null && circleCollider != null)
			circleCollider.enabled = spriteRenderer.isVisible;

		if(IsAlive ){

		}



		
	}

	private bool animOn = true;
	private void UpdateAnimOn(){
		if(anim != null && spriteRenderer != null){
			if(spriteRenderer.isVisible){
				timeVisible += Time.deltaTime;
				// For the first second on screen the animator is kept on; after that it is
				// switched off only if ToggleAnim stored false.
				if(timeVisible > 1f){
					if(!animOn &&  anim.enabled){
						anim.enabled = false;
					}
				}else{
					if( !anim.enabled ){
						anim.enabled = true;
					}
				}
		
		
			}else{
				anim.enabled = false;
			}
		}
	}
	public virtual void ToggleAnim( bool _animOn){
		if(anim != null){
			// The flag is stored only when an animator exists, so calling this before InitAnimator
			// has no effect.
			animOn = _animOn;
		}
	}
	private void OnDestroy(){

	}

	/// <summary>
	/// For every group of tiles at the same exact position, all but the last are erased, so one
	/// copy is kept. Cost is n squared.
	/// </summary>
	public static void CleaUpDuplicates(BaseTile[] Tiles ){
		for( int i = 0 ; i < Tiles.Length; i++){
			for(int j = i + 1 ; j < Tiles.Length; j++){
				if(Tiles[j] != Tiles[i]){
					if(Tiles[j].transform.position.x == Tiles[i].transform.position.x){
						if(Tiles[j].transform.position.y == Tiles[i].transform.position.y){
							Tiles[i].Erase();
							break;
						}
					}
				}
			}
		}
	}

	public virtual void Erase(){
		// With an argument this resolves to Unity's Object.Destroy, which removes the whole
		// GameObject, not the parameterless Destroy below.
		Destroy(gameObject);
	}


	/// <summary>
	/// Maps Rotation to a z angle, keeping x and y: 0 gives 0°, 3 gives 90°, 2 gives 180°, 1 gives
	/// 270°; any other value leaves the angle unchanged.
	/// </summary>
	protected void SetRotation(){
		if(Rotation == 0)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,0f);
		else if(Rotation == 3)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,90f);
		else if(Rotation == 2)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,180f);
		else if(Rotation == 1)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,270f);
	}

	public virtual void Reset(){
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null){
			sr.enabled = true;
		}
		timeVisible = 0f;
	}

	/// <summary>
	/// Marks the tile dead and hides its sprite while the GameObject stays, so Reset can bring it
	/// back.
	/// </summary>
	public virtual void Destroy(){
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null){
			sr.enabled = false;
		}
	}

	public static void InitTiles(){

	}

	public virtual void InitAnimator(){
		anim = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Swaps each subclass list for a new empty one; tiles still in the scene are not destroyed,
	/// only no longer tracked.
	/// </summary>
	public static void MassDelete(){
		WallTile.WallTiles = new List<WallTile>();
		CollectibleTile.CollectibleTiles = new List<CollectibleTile>();
		WarpTile.WarpTiles = new List<WarpTile>();
		HurtTile.HurtTiles = new List<HurtTile>();
		FinishTile.FinishTiles = new List<FinishTile>();
		SaveTile.SaveTiles = new List<SaveTile>();
		LockTile.LockTiles = new List<LockTile>();
		SceneryTile.SceneryTiles = new List<SceneryTile>();
		TargetTile.TargetTiles = new List<TargetTile>();
		GateTile.GateTiles = new List<GateTile>();
		BoostTile.BoostTiles = new List<BoostTile>();
		ChronoTile.ChronoTiles = new List<ChronoTile>();
		KeyTile.KeyTiles = new List<KeyTile>();
		ReverseTile.ReverseTiles = new List<ReverseTile>();
		RotateTile.RotateTiles = new List<RotateTile>();
	}

	/// <summary>
	/// Wall tiles keep their collider; others lose their own BoxCollider2D, or failing that their
	/// CircleCollider2D, on this GameObject only.
	/// </summary>
	public void RemoveEditorCollision(){
		if(this is WallTile)
			return;
		
		BoxCollider2D ownBox = GetComponent<BoxCollider2D>();
		if(ownBox){
			ownBox.enabled = false;
		}else{
			CircleCollider2D ownCircle = GetComponent<CircleCollider2D>();
			if(ownCircle != null) ownCircle.enabled = false;
		}
		
	}
}
