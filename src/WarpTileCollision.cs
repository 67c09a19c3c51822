/*
 * When a player touches a live WarpTile, it plays the teleport sound, disables the player and
 * starts the camera catch-up. It then moves the player to the tile's target, keeping z, and spends
 * one use.
 */
using UnityEngine;

public class WarpTileCollision : MonoBehaviour
{
	void OnTriggerStay2D(Collider2D pOther)
	{
		WarpTile _parent = transform.parent.GetComponent<WarpTile>();
		
		if (_parent.IsAlive == true)
		{
						Player _player = pOther.GetComponent<Player>();
			if (_player == null)
				return;
						_player.PlayTeleportAudio();
			_player.DisablePlayer();
						_player.StartCameraCatchUp();
			_player.CamDelay = 3f;

			_player.transform.position = new Vector3(_parent.Target.x, _parent.Target.y, _player.transform.position.z);

			_parent.Destroy();
		}
	}
}
