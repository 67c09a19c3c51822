/*
 * Moves a hazard tile in a loop through a list of waypoints and keeps every live instance in a
 * shared static list for duplicate cleanup and mass resets. Waypoints come either from the level
 * string in InstantiateTile or from TargetTile objects through AddTarget. Update first waits out
 * the start delay, then snaps to the first waypoint, then alternates between pausing at a waypoint
 * and moving toward the next one.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;

public class HurtTile : BaseTile
{
	#region Static
	public static List<HurtTile> HurtTiles = new List<HurtTile>(); 
	#endregion
	
	#region Vars
	/// <summary>
	/// Kept index-aligned with mTargetSpeeds and mTargetDelays: entry i of each describes the same
	/// waypoint, so all three must grow and clear together.
	/// </summary>
	private List<Vector2> mTargets = new List<Vector2>();
	private List<float> mTargetDelays = new List<float>();
	private List<float> mTargetSpeeds = new List<float>();
	private int index = 1;
	private Vector3 currentTarget;
	private Vector3 startTarget;
	private Vector3 origTarget;
	private float currentSpeed = 1;
	private float startDelay;
	private float startDelayTimeNow;
	private bool firstRun;
	private float currentDelay;
	private float waitTimeNow;
	private SpriteRenderer render;
	private bool delayComplete;
	#endregion
	
	#region Properties
	public List<Vector2> Targets {
		get {
			return mTargets;
		} 
		set {
			mTargets = value;
		}
	}

	public List<float> TargetSpeeds {
		get {
			return mTargetSpeeds;
		}
		set {
			mTargetSpeeds = value;
		}
	}
	
	public List<float> TargetDelays{
		get {
			return mTargetDelays;
		}
		set {
			mTargetDelays = value;
		}
	}
	
	public float StartDelay {
		get {
			return startDelay;
		}
	}
	
	public bool IsDisabled{
		get;
		internal set;
	}
	#endregion
	
	#region Built-in
	protected override void Start ()
	{
		base.Start ();
		Reset();
		InitAnimator();
		
		if(HurtTiles != null)
		 	HurtTiles.Add(this);
		
		CanSelect = true;
		// Captured once so ResetTarget and SetStartPos can return the tile to where the scene
		// placed it.
		origTarget = transform.position;
		CleanDuplicates();
	}
	
	protected override void Update ()
	{
		if(render == null)
		{
			render = anim.GetComponentInChildren<SpriteRenderer>();
		}
		
		if(!GameManagerRefresh.Instance.IsGameRunning) return;
		
		// Nothing moves until the start delay has elapsed; only SetStartPos clears delayComplete
		// again.
		if(!delayComplete)
		{
			if(Utilities.Wait(ref startDelayTimeNow, startDelay))
			{
				delayComplete  = true;
			}			
		}
		else if(mTargets != null && mTargets.Count > 1)
		{
			// A single waypoint gives nothing to move between, so movement needs at least two.
			if(!firstRun)
			{
				startTarget = mTargets[index-1];
				transform.position = mTargets[index-1];
				currentTarget = mTargets[index-1];
				firstRun = true;
			}
			
			// The exact comparison works because Vector3.MoveTowards returns the target itself
			// once it is within one step.
			if(transform.position == currentTarget )
			{
				if(Utilities.Wait(ref waitTimeNow, currentDelay))
				{
					// With three waypoints A, B and C, index runs 1, 2, then wraps to 0, so the
					// tile loops A→B→C→A. The delay read here is the pause taken on reaching the
					// new target.
					currentTarget = mTargets[index];
					currentDelay = mTargetDelays[index];
					index++;

					if(index > mTargets.Count -1)
					{
						index = 0;
					}
					
					currentSpeed = mTargetSpeeds[index];
					
					waitTimeNow = 0;
				}
			}
			else 
			{
				transform.position = Vector3.MoveTowards(transform.position, currentTarget, currentSpeed* Time.deltaTime);
			}
		}
	}
	#endregion
	
	#region Private Funcs
	public override void CleanDuplicates()
	{
		for(int i = 0; i < HurtTiles.Count; i++)
		{
			if(HurtTiles[i] != this)
			{
				if(HurtTiles[i].transform.position.x == transform.position.x)
				{
					if(HurtTiles[i].transform.position.y == transform.position.y)
					{
						this.Erase();
					}
				}
			}
		}
	}
	
	public void ResetTarget()
	{
		mTargets.Clear();
		mTargetSpeeds.Clear();
		mTargetDelays.Clear();
		transform.position = origTarget;
		firstRun = false;
		
		index = 1;			
		waitTimeNow = 0;	
		currentDelay = 0;	
	}
	
	public void AddTarget(TargetTile pTarget)
	{
		// Exact x,y match: a TargetTile already in the list is not added twice, but the
		// first-waypoint setup below still runs.
		bool lIgnore = false;
		for(int i = 0 ; i < mTargets.Count; i++)
		{
			if(mTargets[i].x == pTarget.transform.position.x )
			{
				if(mTargets[i].y == pTarget.transform.position.y)
				{
					lIgnore = true;
				}	
			}
		}
		
		if(!lIgnore)
		{
			mTargets.Add(new Vector2(pTarget.transform.position.x,
			                         pTarget.transform.position.y));
			mTargetSpeeds.Add(pTarget.Speed);
			mTargetDelays.Add(pTarget.Delay);
		}
		
		// The first waypoint sets the starting position, speed and delay; index is 1 here, so
		// index-1 is 0.
		if(Targets.Count == 1)
		{
			startTarget = mTargets[index-1];
			currentSpeed = mTargetSpeeds[index-1];
			currentDelay = mTargetDelays[index-1];
			transform.position = mTargets[index-1];
		}
	}
	
	void OnDestroy() 
	{
		if(HurtTiles != null)
			HurtTiles.Remove(this);
	}
	#endregion
	
	#region Public Methods
	public override void InstantiateTile(GameTile pGameTile)
	{
		if(pGameTile != null && pGameTile.Idx == GameTile.HURT_TILE) 
		{
			Reset ();
			Index = GameTile.HURT_TILE;
			
			if(!string.IsNullOrEmpty(pGameTile.P))
			{
				// P holds '|'-separated "x,y,speed,delay" waypoints with an optional fifth wait,
				// e.g. "1,2,0.5,1|3,2,0.5,1,2". The invariant culture keeps '.' as the decimal
				// point.
				string[] arrWaypoints = pGameTile.P.Split('|');
				
				if(arrWaypoints != null)
				{
					for(int i = 0; i < arrWaypoints.Length; i++)
					{
						string[] lWaypointItem = arrWaypoints[i].Split(',');
						
						float lX = (float)Convert.ToDouble(lWaypointItem[0], CultureInfo.InvariantCulture); 
						float lY = (float)Convert.ToDouble(lWaypointItem[1], CultureInfo.InvariantCulture); 
						float lSpeed = (float)Convert.ToDouble(lWaypointItem[2], CultureInfo.InvariantCulture); 
						float lDelay = (float)Convert.ToDouble(lWaypointItem[3], CultureInfo.InvariantCulture); 
						float lWait = lWaypointItem.Length == 5 ? (float)Convert.ToDouble(lWaypointItem[4], CultureInfo.InvariantCulture) :0;
						
						if(lWaypointItem != null)
						{
							mTargets.Add(new Vector2(lX, lY));
							mTargetSpeeds.Add(lSpeed);
							mTargetDelays.Add(lDelay);
							// Overwritten for each waypoint, so the last entry's wait, or 0 if it
							// has none, becomes the start delay.
							startDelay = lWait;
							
							if(Targets.Count == 1)
							{
								startTarget = mTargets[index-1];
								currentSpeed = mTargetSpeeds[index-1];
								currentDelay = mTargetDelays[index-1];
								transform.position = mTargets[index-1];
							}
						}
					}
				}
			}
			// Grid cells are 0.48 units and level y grows downward, so X=2, Y=3 gives (0.96,
			// -1.44).
			transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * 0.48f * -1 ,transform.position.z);
			Rotation = pGameTile.R;
			SetRotation();
		}
	}
	
	public override void Destroy ()
	{
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null)
			sr.enabled = false;
	}
	
	public override void Reset ()
	{
		IsAlive = true;
		IsDisabled = false;
		index = 1;			
		waitTimeNow = 0;	
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if(sr != null)
			sr.enabled = true;
	}

	void SetStartPos()
	{
		delayComplete = false;
		startDelayTimeNow = 0;
		transform.position = origTarget;
		waitTimeNow = 0;
	}

	public static void MassReset (bool pOnlyDead = true)
	{
		for(int i = 0; i < HurtTiles.Count; i++)
		{
			// With pOnlyDead true only tiles whose IsAlive is false are reset; false resets every
			// tracked tile.
			if(!pOnlyDead || !HurtTiles[i].IsAlive)
				HurtTiles[i].Reset();
		}
	}	
	
	public void ChangeStartDelay (float pValue)
	{
		// Clamped to 0–3 seconds: 2.5 plus 1 gives 3, and 0.5 minus 1 gives 0.
		startDelay += pValue;
		startDelay = Mathf.Clamp(startDelay, 0f, 3f);
	}
	#endregion
}
