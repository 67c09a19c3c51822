/*
 * Trigger that kills a live player whose MovementFree is false while the game runs, setting
 * DeathEdgeKill first; ReverseDeathEdge runs after every trigger entry, player or not.
 */
using UnityEngine;

public class DeathEdge : MonoBehaviour {

	public float xPosition;
	public GameManagerRefresh gameManager;
	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter2D(Collider2D pOther) {

		Player tempPlayer = pOther.GetComponent<Player>();
			
		if(tempPlayer != null) {
			
			
			if(!tempPlayer.MovementFree && gameManager.IsGameRunning && tempPlayer.IsAlive) {
				tempPlayer.DeathEdgeKill = true;
				tempPlayer.KillPlayer(false);
			}
		}
		ReverseDeathEdge();

	}
	// Update is called once per frame
	void Update () {
	
	}

	public void ReverseDeathEdge(){
		
	}
}
