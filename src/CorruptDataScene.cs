/*
 * Publishes the most recently awakened instance through a static field and tracks whether it is
 * enabled in IsAlive.
 */
using UnityEngine;
using System;


public class CorruptDataScene : MonoBehaviour {
	public static CorruptDataScene thisCorruptDataScene;
	[NonSerialized]public bool IsAlive = false;
	
	void Awake() {
		thisCorruptDataScene = this;

		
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
