/*
 * When a player enters a live finish tile, the tile is marked used without hiding it, the player
 * is stopped, hidden and paused, collectibles are banked, results and an explosion are shown and
 * the camera switches to FINISH mode.
 */
using UnityEngine;

public class FinishTileCollision : MonoBehaviour {
	
	void OnTriggerEnter2D(Collider2D pOther) {
		FinishTile eggTile = transform.parent.GetComponent<FinishTile>();
		if(eggTile.IsAlive) {
			Player player = pOther.GetComponent<Player>();
			if (player == null)
				return;
			player.PlayFinishAudio();
			player.CanMove = false;
			player.DisablePlayer();
			eggTile.IsAlive = false;
			player.BankCollectibles();
			player.IsFinished = true;
			GameManagerRefresh gameManager = FindObjectOfType<GameManagerRefresh>();
			gameManager.ShowResults();
			
			player.PlayDeathAudio();
			gameManager.PlayExplosion();
			player.HidePlayer();
			player.PausePlayer();
			gameManager.cameraManager.CurrentCameraMode = CameraManagerRefresh.CameraMode.FINISH;
		}
	}
}
