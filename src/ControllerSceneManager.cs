/*
 * Keeps a static reference to the latest instance and mirrors its enabled state in IsAlive;
 * ExternalBoot clears UserManager.IsControlerLost and deactivates the object.
 */
using UnityEngine;
using System;

public class ControllerSceneManager : MonoBehaviour {

	public static ControllerSceneManager thisControllerSceneManager;
	[NonSerialized]public bool IsAlive = false;

	void Awake() {
	
		thisControllerSceneManager = this;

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
		UserManager.IsControlerLost = false;
		gameObject.SetActive(false);
	}
}
