/*
 * Kills a player touching a live hurt tile unless god mode is on. It then disables the tile, so
 * later trigger frames do nothing.
 */
using UnityEngine;

public class HurtTileCollision : MonoBehaviour {
	void OnTriggerStay2D(Collider2D pOther) {
		
		
		HurtTile lHurtTile = transform.parent.GetComponent<HurtTile>();
		Player lPlayer = pOther.GetComponent<Player>();
		
		if (lHurtTile.IsDisabled) return;
		if (lHurtTile.IsAlive && lPlayer != null && lPlayer.IsAlive) {

			if ( !Globals.IsGodMode) 
			{
				GameManagerRefresh.Instance.PlayExplosion();
				lPlayer.DrainHealth(9999999);
				lPlayer.PlayDeathAudio();
				lHurtTile.IsDisabled = true; //possible fix for multiple hits before Player object is destroyed
				lPlayer.DoShake();
			}
		}




	}
}
