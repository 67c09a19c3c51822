/*
 * Exposes the most recently awakened instance through a static field and mirrors whether it is
 * enabled in IsAlive.
 */
using UnityEngine;
using System;

public class UserChangedSceneManager : MonoBehaviour {

	public static UserChangedSceneManager thisUserChangedSceneManager;
	[NonSerialized]public bool IsAlive = false;

	void Awake() {
	
		thisUserChangedSceneManager = this;
		
	}

	void OnEnable(){
		IsAlive = true;
	}
	
	void OnDisable(){
		IsAlive = false;
	}

	// Update is called once per frame
	void Update () {
	
		if(Application.platform == RuntimePlatform.XboxOne){

		}
		
	}
}
