using UnityEngine;

public class BoostTileCollision : MonoBehaviour
{
	
	
	void OnTriggerStay2D(Collider2D pOther)
	{
		// The tile is found on the parent; a collider without a Player is ignored.
		BoostTile tempBoostTile = transform.parent.GetComponent<BoostTile>();
		Player tempPlayer = pOther.GetComponent<Player>();
		
		// Because of the IsAlive check a boost is given once for each entry, not once per frame.
		if (tempBoostTile.IsAlive && tempPlayer != null && tempPlayer.isAlive)
		{
			tempPlayer.PlayBoostAudio();
			tempPlayer.AddBoost();
			tempBoostTile.Destroy();
		}
	}
	
	/// <summary>
	/// Leaving the trigger re-arms the boost for the next pass.
	/// </summary>
	void OnTriggerExit2D(Collider2D pOther)
	{
		BoostTile tempBoostTile = transform.parent.GetComponent<BoostTile>();
		
		if (!tempBoostTile.IsAlive)
		{
			tempBoostTile.Reset();
		}
	}
}
