using UnityEngine;

public class CollectibleTileCollision : MonoBehaviour {

	/// <summary>
	/// Any collider entering is treated as a Player; a collider without one throws.
	/// </summary>
	void OnTriggerEnter2D(Collider2D pOther) {
		CollectibleTile tempCollectibleTile = transform.parent.GetComponent<CollectibleTile>();
		
		if(tempCollectibleTile.IsAlive) {
			Player tempPlayer = pOther.GetComponent<Player>();
			// cogValue picks the sound, while cogWorth is the points added and shown as text.
			tempPlayer.PlayCollectibleAudio(tempCollectibleTile.cogValue);
			tempPlayer.AddPoints(tempCollectibleTile.cogWorth);
			tempPlayer.gameManager.AddPointsText(tempCollectibleTile.cogWorth);
			tempCollectibleTile.Destroy();
		}
	}
}
