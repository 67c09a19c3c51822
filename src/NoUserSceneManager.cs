/*
 * Publishes the latest instance through a static field and tracks its enabled state in IsAlive;
 * ExternalBoot deactivates the object, which clears IsAlive through OnDisable.
 */
using UnityEngine;
using System;

public class NoUserSceneManager : MonoBehaviour {

	public static NoUserSceneManager thisNoUserSceneManager;
	[NonSerialized]public bool IsAlive = false;

	void Awake() {
		
		thisNoUserSceneManager = this;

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
	
	public void ExternalBoot(){
		
		gameObject.SetActive(false);
	}
}
