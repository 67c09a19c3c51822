using UnityEngine;

public class CollectibleTileCollision : MonoBehaviour {

	/// <summary>
	/// Only a collider with a Player collects the tile; any other collider is ignored.
	/// </summary>
	void OnTriggerEnter2D(Collider2D pOther) {
		CollectibleTile tempCollectibleTile = transform.parent.GetComponent<CollectibleTile>();
		
		if(tempCollectibleTile.IsAlive) {
			Player tempPlayer = pOther.GetComponent<Player>();
			if(tempPlayer == null) {
				return;
			}
			// cogValue picks the sound, while cogWorth is the points added and shown as text.
			tempPlayer.PlayCollectibleAudio(tempCollectibleTile.cogValue);
			tempPlayer.AddPoints(tempCollectibleTile.cogWorth);
			tempPlayer.gameManager.AddPointsText(tempCollectibleTile.cogWorth);
			tempCollectibleTile.Destroy();
		}
	}
}
