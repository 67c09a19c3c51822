/*
 * Coloured gate tile whose colour code, read from GameTile.P, drives both the animator and
 * GateColour. On difficulty 0 Start caches the child GateTileCollision collider and makes it
 * solid; Destroy then turns it back into a trigger to open the gate and Reset closes it again. On
 * other difficulties no collider is cached, so Destroy and Reset only toggle the sprite and flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GateTile : BaseTile
{

	public List<Gate> door;
	public int gateValue = -1; //5 = green, 4 = red, 3 = yellow, 2 = blue;

	public const int GREEN = 1;
	public const int RED = 4;
	public const int YELLOW = 3;
	public const int BLUE = 2;

	private Globals.Colour gateColour;
	private Collider2D childBoxCollider;


	public Globals.Colour GateColour
	{
		get { return gateColour; }
		set { gateColour = value; }
	}

	public int GateValue
	{
		get { return gateValue; }

	}

	public bool IsDisabled {get; internal set;}

	public static List<GateTile> GateTiles= new List<GateTile>();
	protected override void Start()
	{
		base.Start();
		Reset();
		InitAnimator();
		if (GateTiles != null)
			GateTiles.Add(this);
		
		CleanDuplicates();
		// Runs after Reset, so the first Reset sees no cached collider; CheckDifficulty makes it
		// solid itself.
		CheckDifficulty();
	}

	private void CheckDifficulty()
	{
		if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Difficulty == 0)
		{
			GateTileCollision gateCollision = GetComponentInChildren<GateTileCollision>();
			if(gateCollision != null)
			{
				childBoxCollider = gateCollision.gameObject.GetComponent<Collider2D>();
				if(childBoxCollider != null)
				{
					childBoxCollider.isTrigger = false;
				}
			}
		}
	}

	public override void CleanDuplicates()
	{
		for (int i = 0; i < GateTiles.Count; i++)
		{
			if (GateTiles[i] != this)
			{
				if (GateTiles[i].transform.position.x == transform.position.x)
				{
					if (GateTiles[i].transform.position.y == transform.position.y)
					{
						Erase();
					}
				}
			}
		}
	}

	private void OnDestroy()
	{
		if (GateTiles != null)
			GateTiles.Remove(this);
	}

	public override void InstantiateTile(GameTile pGameTile)
	{
		if (pGameTile == null) return;
		if (pGameTile.Idx != GameTile.GATE_TILE) return;
		Reset();
		Index = GameTile.GATE_TILE;
		gateValue = -1;
		string[] tempPoints = pGameTile.P.Split(',');
		transform.position = new Vector3(pGameTile.X * 0.48f, pGameTile.Y * -0.48f, transform.position.z);

		// Only the first comma field counts: P of "3,0" gives 3, yellow; a non-numeric field makes
		// Convert throw.
		gateValue = Convert.ToInt32(tempPoints[0]);
		Rotation = pGameTile.R;
		SetRotation();
	}


	public override void Destroy()
	{
		IsAlive = false;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if (sr != null)
		{
			sr.enabled = false;
		}

		if(childBoxCollider != null)
		{
			childBoxCollider.isTrigger = true;
		}
	}

	public override void Reset()
	{
		IsAlive = true;
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		if (sr != null)
		{
			sr.enabled = true;
		}

		if(childBoxCollider != null)
		{
			childBoxCollider.isTrigger = false;
		}

		// Reset also clears IsDisabled, whose setter is internal.
		IsDisabled = false;
	}

	public static void MassReset(bool pOnlyDead = true)
	{
		for (int i = 0; i < GateTiles.Count; i++)
		{
			if (!pOnlyDead || !GateTiles[i].IsAlive)
			{
				GateTiles[i].Reset();
				// InitAnimator is called again so the colour is reapplied after a reset.
				GateTiles[i].InitAnimator();
			}
		}
	}

	public override void InitAnimator()
	{
		base.InitAnimator();
		// A gateValue of -1 leaves the animator colour and GateColour unchanged.
		if (gateValue > -1)
		{
			SetColour();
		}
	}

	private void SetColour()
	{
		if (anim == null) return;
		switch (gateValue)
		{
			case BLUE: //2
				anim.SetInteger("colour", 2);
				gateColour = Globals.Colour.BLUE;
				break;
			case YELLOW: //3
				anim.SetInteger("colour", 3);
				gateColour = Globals.Colour.YELLOW;
				break;
			case RED: //4
				anim.SetInteger("colour", 4);
				gateColour = Globals.Colour.RED;
				break;
			// Code 5 and any unmatched value, including 1, end as green with animator colour 1.
			case 5: //green
				anim.SetInteger("colour", 1);
				gateColour = Globals.Colour.GREEN;
				break;
			default:
				anim.SetInteger("colour", 1);
				gateColour = Globals.Colour.GREEN;
				break;
		}
	}
}
