/*
 * While its parent RotateTile is alive, a player staying in this trigger is snapped to the
 * trigger's x and y and the parent's locks are released. The player and camera then get +90 for
 * direction 1 or -90 otherwise. The parent is marked used, so stay events on later frames do
 * nothing.
 */
using UnityEngine;

public class RotateTileCollision : MonoBehaviour
{
	int LEFT_ROTATION = -90;
	int RIGHT_ROTATION = 90;
	
	void OnTriggerStay2D(Collider2D pOther)
	{
		RotateTile _parent = transform.parent.GetComponent<RotateTile>();
		
		if (_parent.IsAlive == true)
		{
						Player _player = pOther.GetComponent<Player>();			
			if (_player == null)
				return;
			_player.transform.position = new Vector3(transform.position.x, transform.position.y, _player.transform.position.z);
			
			_player.StartCameraCatchUp ();

			_player.PlayRotateAudio();

			_parent.UnlockTiles();
			
			if ( _player.CamManager != null )
			{
				if ( _parent.RotateDirection == 1 )
				{
					_player.CamManager.TriggerRotate(RIGHT_ROTATION);
					_player.UpdateRotation(RIGHT_ROTATION);
				}
				else
				{
					_player.CamManager.TriggerRotate(LEFT_ROTATION);
					_player.UpdateRotation(LEFT_ROTATION);
				}
			}
			
			_parent.Destroy();
		}
	}
}
