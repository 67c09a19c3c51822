/*
 * When a player enters a live key, plays the unlock sound, flips its linked locks and hides the
 * key.
 */
using UnityEngine;

public class KeyTileCollision : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D pOther) {
		KeyTile lKeyTile = transform.parent.GetComponent<KeyTile>();
		
		if (lKeyTile.IsAlive) {
			Player lPlayer = pOther.GetComponent<Player>();
			// A collider without a Player is ignored.
			if (lPlayer == null)
				return;
			lPlayer.PlayKeyUnlocked();
			lKeyTile.UnlockTiles();
			lKeyTile.Destroy();
		}
		else
			return;
	} 
}
