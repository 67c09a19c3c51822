/*
 * When a player stays in the trigger of a live SaveTile, it records this spot as the start
 * position, banks collectibles and recharges fully. It then marks the tile used so this runs once.
 */
using UnityEngine;

public class SaveTileCollision : MonoBehaviour {
	
	void OnTriggerStay2D(Collider2D pOther)
	{
		SaveTile _parent = transform.parent.GetComponent<SaveTile>();
		
		if (_parent.IsAlive == true)
		{
			Player _player = pOther.GetComponent<Player>();			
			if (_player == null)
				return;
			_player.PlayCheckpointAudio();				
			_player.SetStartPosition ( transform.position );
			_player.SetStartWorldDirection();
			_player.BankCollectibles();
			
			_player.FullCharge();
			
			_parent.IsAlive = false;
		}
	}
}
