/*
 * When a player enters a live rare collectible, plays its sound, tells the game manager it was
 * collected, and hides the tile.
 */
using UnityEngine;

public class RareCollectibleTileCollision : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D pOther) {
		RareCollectibleTile lRareCogTile = transform.parent.GetComponent<RareCollectibleTile>();

		if (lRareCogTile.IsAlive) 
		{
			Player lPlayer = pOther.GetComponent<Player>();
			if (lPlayer == null)
				return;
			lPlayer.PlayRare();
	 		GameManagerRefresh.Instance.CollectedRare();
			lRareCogTile.Destroy();
		}
	}
}
