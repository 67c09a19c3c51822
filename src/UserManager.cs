/*
 * Keeps one persistent component that tracks the signed-in user and the controller paired with it,
 * and sends storage work to the save manager by platform. Awake keeps a single instance alive
 * across scene loads, which the static Instance and GamerTag read. Platform callbacks update the
 * shared flags IsControlerLost and SigingOut and the stored controllerId. Sign-in and user-added
 * events fill currentUser from User.Instance, paired with the last stored controllerId.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UserManager.cs
/// </summary>
public class UserManager : MonoBehaviour {

	public const int kMaxControllers = 8;
	public ulong controllerId;
	public int controllerIdTemp;
	public int userID;

	public GameObject popupObject;
    bool isPopup;

	/// <summary>
	/// Static, so every reader sees one value; it is set by controller state changes and cleared
	/// when a sign-out starts or finishes.
	/// </summary>
	public static bool IsControlerLost = false;
	bool SigingOut;
	bool InFreshRestart;

	public User currentUser {
        get;
        set;
    }

    /// <summary>
    /// Gives an empty string instead of failing when either the instance or the current user is
    /// missing.
    /// </summary>
    public static string GamerTag {
        get {
			return Instance != null && Instance.currentUser != null ? Instance.currentUser.GameDisplayName : string.Empty;
		}
	}

    bool firstFrame = true;
	bool reset = true;


	private static UserManager mInstance = null;
	public static UserManager Instance
	{
		get
		{
			return mInstance;
		}
	}

	void Awake () {
		// A later copy destroys its own GameObject and returns before taking the instance, so the
		// first one survives scene reloads.
		if(mInstance != null && mInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		mInstance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start () {
	}

	void UsersManager_OnAppCurrentUserChanged () {
	}

	void Update() {
		if(Application.platform == RuntimePlatform.XboxOne && firstFrame)
			firstFrame = false;
	}
	
	#region xbox callbacks
	void OnStateChange(uint index, bool isConnected) {
		// Every state change overwrites the flag: index 1 reconnecting sets it false, and so does
		// index 0 disconnecting.
		IsControlerLost = index == (uint)1 && isConnected == false;
        controllerIdTemp = -1;
	}

	void HandleOnControllerPairingChanged(string controllerType, ulong controllerId, User previousUser, User user) {
		if(!ContrainNotifier.firstFrameFromResume && currentUser != user && previousUser != user && user != null && previousUser != null && !SigingOut)
		{
			this.controllerId = controllerId;
		}
		// Runs whatever the condition decides, so the next sign-in pairs this controller.
		this.controllerId = controllerId;
	}

	void OnUserSignOutStarted(int id, IntPtr deferral) {
		// Stays true until OnUserSignOut clears it.
		SigingOut = true;

		if(IsControlerLost)
			IsControlerLost = false;

		if(currentUser == null || currentUser.Id != id)
			return;
	}

	void OnUserSignOut(int userId) {
		SigingOut = false;

		if(IsControlerLost)
			IsControlerLost = false;

		if(userId == -1 || currentUser == null || userId != currentUser.Id)
			return;
	}

	void OnUserSignIn(int userId) {
		// Only the first sign-in fills currentUser; later ones wait until SignOut clears it.
		if(currentUser == null) {
 			GetUserFromID(userId);
		}
	}

	/// <summary>
	/// Branch order matters: an added user while saving is not allowed is ignored before
	/// currentUser is checked.
	/// </summary>
	void OnUsersChanged (int userId, bool wasAdded) {
		if(wasAdded && !SaveLoadManager.Instance.CanSave) 
		{
		}
		else if(currentUser == null) {
			GetUserFromID(userId);
		}
		else if(ContrainNotifier.firstFrameFromResume && wasAdded)
		{
			// Clearing the resume flag means only the first user added after resume reaches this
			// branch.
			reset = false;
			ContrainNotifier.firstFrameFromResume = false;
		}
	}

	void UsersManager_OnSignInComplete(int resultType, int puserId) {
	}
	#endregion

	public bool GetMainUser () {
		if(SaveLoadManager.Instance != null && SaveLoadManager.Instance.IsSyncing)
            return false;

		return false;
	}

	bool SelectUser () {
		return false;
	}

    public void CreateOrLoadStorage() {
        if(Application.platform == RuntimePlatform.XboxOne) {
			SaveLoadManager.Instance.CreateStorage();
        } else
            SaveLoadManager.Instance.StartLoadData();
    }

    System.Collections.IEnumerator WaitWhileSyncing() {
        while(SaveLoadManager.Instance.IsSyncing)
            yield return null;
    }

    void GetUserFromID(int userID) {
		currentUser = User.Instance;
		// The userID argument is not read; pairing uses whatever controllerId the last pairing
		// callback stored.
		currentUser.pairedControllerIds.Add(controllerId);
	}

	public void ShowPicker(ulong controller = 0) {
    }

	public void SignOut() {
		currentUser = null;
	}

	public void ChangeProfile() {
		if(currentUser == null)
		{
			GetMainUser();
		}
	}

    System.Collections.IEnumerator Restart(bool requirePopUp = true) {
		yield return new WaitForSeconds(0.1f);
        if(Application.platform == RuntimePlatform.XboxOne)
		{
		}

        // Started by name, so the string must match DelayRestart; the two waits add up to about
        // 0.2 seconds.
        StartCoroutine("DelayRestart", requirePopUp);
    }

    System.Collections.IEnumerator DelayRestart(bool requirePopUp = true) {
	    yield return new WaitForSeconds(0.1f);

		GameObject gobject = GameObject.Find("_MenuSceneRoot");
		if(gobject != null)
		{
		}

		InFreshRestart = false;
	}

	public void FreshRestart (bool requirePopUp = true) {
		if(!InFreshRestart)
		{
		}
	}

	void DoorClosed() {
		StartCoroutine("Restart", true);
    }
}
