using UnityEngine;

public class Spinner : MonoBehaviour
{
    public float speed;

	// Use this for initialization
	void Start ()
    {
	    
	}

	// Update is called once per frame
	void Update ()
    {
	    // Speed is in degrees per second about Z, and a negative speed spins the other way.
	    transform.Rotate(0,0,speed*Time.deltaTime);	
	}
}
