using UnityEngine;

public class KeyTileCollision : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D pOther) {
		KeyTile lKeyTile = transform.parent.GetComponent<KeyTile>();
		
		if (lKeyTile.IsAlive) {
			Player lPlayer = pOther.GetComponent<Player>();
			// The other collider is assumed to carry a Player; nothing else is checked.
			lPlayer.PlayKeyUnlocked();
			lKeyTile.UnlockTiles();
			lKeyTile.Destroy();
		}
		else
			return;
	} 
}
