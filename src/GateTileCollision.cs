using UnityEngine;

/// <summary>
/// Sits on a child of the gate; the GateTile is looked up on the parent each call, so the child
/// must always be parented under a GateTile.
/// </summary>
public class GateTileCollision : MonoBehaviour {
	void OnTriggerStay2D(Collider2D pOther) {
		GateTile lGateTile = transform.parent.GetComponent<GateTile>();
		// IsDisabled is set once the gate has handled a contact, so repeated Stay calls in later
		// frames do nothing.
		if (lGateTile.IsDisabled) return;
		if (lGateTile.IsAlive) {
			Player lPlayer = pOther.GetComponent<Player>();
			
			if (lPlayer != null) {
				lPlayer.PlayGateAudio();
				
				// A mismatched colour costs 8 health unless god mode is on; a matching colour only
				// removes the gate.
				if (lPlayer.GearColour != lGateTile.GateColour) {
					if (!Globals.IsGodMode) {
						GameManagerRefresh lGMR = Object.FindObjectOfType<GameManagerRefresh>();
						lGMR.PlayExplosion();
						GameManagerRefresh.Instance.SpawnDamageText(0.1f);
						lGateTile.Destroy();
						lPlayer.TriggerGateEffect(lGateTile.GateColour);
						lPlayer.DrainHealth(8);					
					} else {
						lGateTile.Destroy();
						lPlayer.TriggerGateEffect(lGateTile.GateColour);
					}
					lPlayer.DoShake();
					
				} else {	
					lPlayer.TriggerGateEffect(lGateTile.GateColour);
					lGateTile.Destroy();
				}
			}
			
			// Set only when the collider is a Player, so other triggers touching a live
			// gate leave it enabled.
			if (lPlayer != null) lGateTile.IsDisabled = true;
		}
	}
	
	/// <summary>
	/// Only the matching-colour pass is repeated here; a mismatched colour never damages through
	/// the collision callbacks.
	/// </summary>
	void OnCollisionStay2D(Collision2D pOther) {
		
		// The detection in OnTriggerStay2D struggles to pick up when the gate is ontop or attached 
		// to another tile. OnCollisionStay2D has been added as a failsafe... only if OnTrigger fails it will 
		// do what it needs to do.
		
		GateTile lGateTile = transform.parent.GetComponent<GateTile>();
		if (lGateTile.IsDisabled) return;
		if (lGateTile.IsAlive) {
			Player lPlayer = pOther.collider.GetComponent<Player>();
			
			if (lPlayer != null) {
				if (lPlayer.GearColour == lGateTile.GateColour) {
					// Disabled before the effects so the trigger and collision callbacks cannot
					// both handle the same gate.
					lGateTile.IsDisabled = true;
					lPlayer.TriggerGateEffect(lGateTile.GateColour);
					lGateTile.Destroy();
					lPlayer.PlayGateAudio();
				}
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D pOther) {
		
		// The detection in OnTriggerStay2D struggles to pick up when the gate is ontop or attached 
		// to another tile. OnCollisionStay2D has been added as a failsafe... only if OnTrigger fails it will 
		// do what it needs to do.
		
		GateTile lGateTile = transform.parent.GetComponent<GateTile>();
		if (lGateTile.IsDisabled) return;
		if (lGateTile.IsAlive) {
			Player lPlayer = pOther.collider.GetComponent<Player>();
			
			if (lPlayer != null) {
				if (lPlayer.GearColour == lGateTile.GateColour) {
					lGateTile.IsDisabled = true;
					lPlayer.TriggerGateEffect(lGateTile.GateColour);
					lGateTile.Destroy();
					lPlayer.PlayGateAudio();
				}
			}
		}
	}
}
