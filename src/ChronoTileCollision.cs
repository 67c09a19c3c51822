/*
 * Empty trigger hook; ChronoTile finds it to reach the child box collider.
 */
using UnityEngine;

public class ChronoTileCollision : MonoBehaviour {

	void OnTriggerStay2D(Collider2D pOther) {
	}
}
