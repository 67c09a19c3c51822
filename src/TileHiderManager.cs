using UnityEngine;

/// <summary>
/// Each frame while CullOn is set, every registered hider is shown or hidden based on Distance.
/// </summary>
public class TileHiderManager : MonoBehaviour {
	
	public bool CullOn = false;
	public float Distance = 14.0f;
	
	// Update is called once per frame
	void Update () {
		
		if(CullOn)
		{
			foreach ( TileHider t in TileHider.lst ){
				t.Set(Distance);
			}
		}
	}
}
