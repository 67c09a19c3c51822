/*
 * When a player overlaps a live reverse tile, sets the world direction, uses up the tile and flips
 * the death edge.
 */
using UnityEngine;

public class ReverseTileCollision : MonoBehaviour {
	void OnTriggerStay2D(Collider2D pOther) {
		ReverseTile lReverse = transform.parent.GetComponent<ReverseTile>();		
		if (lReverse.IsAlive) 
	{
			Player lPlayer = pOther.GetComponent<Player>();
			if (lPlayer == null)
				return;
			lPlayer.PlayReverseAudio();			
			lPlayer.CheckBoostDirection();
	
			DeathEdge lDeathEdge = GameObject.FindGameObjectWithTag("DeathEdge").GetComponent<DeathEdge>();
			
			// The tile is destroyed only when a death edge is found; otherwise it stays live and
			// plays the audio again each frame.
			if(lDeathEdge != null)
			{
				if(lReverse.reverseDirection == 0)
				{
					Globals.WorldHorizontalDirection = Globals.HorizontalDirection.RIGHT;
				}
				else
				{
					Globals.WorldHorizontalDirection = Globals.HorizontalDirection.LEFT;
				}
				
				lReverse.Destroy();
	 		  	lDeathEdge.ReverseDeathEdge();				
			}
			
			lPlayer.CheckBoostDirection();
		}

	}
}
