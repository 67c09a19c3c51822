/*
 * Shows or hides its parent object each frame, based on distance or bounds tests that a manager
 * runs over the static lst list. Set acts on the parent while the lst entry remains callable, so a
 * hidden tile can be shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileHider : MonoBehaviour {

	Renderer r;
	public static List<TileHider> lst = new List<TileHider>();
	
	Bounds myBounds;
	
	// Use this for initialization
	void Start () {
		lst.Add(this);
		r = GetComponent<Renderer>();
		myBounds = new Bounds(transform.position, Vector3.one);
	}
		
	public void Set (Bounds screen){
		if ( screen.Intersects(myBounds) ){
		    transform.parent.gameObject.SetActive(true);
		}
		else {
		    transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void Set (float dist){
		if ( Vector3.Distance(transform.position, Camera.main.transform.position) <= dist ){
		    transform.parent.gameObject.SetActive(true);
		}
		else {
		    transform.parent.gameObject.SetActive(false);
		}
	}
	
	Vector3 mulVector3(Vector3 v1, Vector3 v2){
		return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);				
	}			
		
}
