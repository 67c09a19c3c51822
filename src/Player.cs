/*
 * Drives the player avatar in a Unity 2D scene: each frame it reads stick and button input, turns
 * it into a velocity, manages boost, health and a colour "charge", and detects deaths. Update
 * computes the velocity field and FixedUpdate hands it to the Rigidbody2D. The directions,
 * collectibles and position saved at a checkpoint are what KillPlayer and PlayerReset restore
 * after a death. Death bookkeeping (level attempts, gauntlet lives) is written into the shared
 * save data. Tile reset, camera mode, clamp placement and sound effects are delegated to static
 * tile classes, the camera manager, the game manager and the shared audio sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {

    /// <summary>
    /// Upper limit for boostSpeed. BoostPlayer ramps up to it in BOOST_INCREMENT steps, so it
    /// reaches 60 after twelve ramp frames.
    /// </summary>
    private float BOOST_MAX = 60f;
    private const float HORIZONTAL_DEAD_ZONE = 0.03f;
    private const float VERTICAL_DEAD_ZONE = 0.03f;
    /// <summary>
    /// Scales reverse movement, so pushing against the travel direction moves the player at half
    /// the forward speed.
    /// </summary>
    private const float REVERSE_DAMPER = 0.5f;
    /// <summary>
    /// Boost gained per frame while ramping up. The decay step in BoostPlayer is half of this, 2.5.
    /// </summary>
    private const float BOOST_INCREMENT = 5.0f;
    /// <summary>
    /// Wait length passed to Utilities.Wait between boost decay steps.
    /// </summary>
    private const float BOOST_DURATION = 0.01f;

    private const string WHITE = "White";
    private const string GREEN = "Green";
    private const string BLUE = "Blue";
    private const string YELLOW = "Yellow";
    private const string RED = "Red";
    private const string ACTIVATE_CHANGE = "ActivateChange";
    private const string REVERT_CHANGE = "RevertChange";

    private const float CHARGE_INCREASE = 0.03f;
    private const float CHARGE_DECREASE = 0.01f;
    private const float CHARGE_DECREASE_DELAY = 0.05f;
    private const float CHARGE_INCREASE_DELAY = 0.1f;
    private const int MAXCHARGE = 10;

    bool isReverseboost = false;
    /// <summary>
    /// Magnitude of the boost sprite's x scale. CheckBoostDirection only flips its sign.
    /// </summary>
    private float currentBoostScaleX = 1.3f;
    public int GreenCount { get; set; }
    public int RedCount { get; set; }
    public int YellowCount { get; set; }
    public int BlueCount { get; set; }
    /// <summary>
    /// Per-frame velocity worked out in Update and applied in FixedUpdate. It already includes a
    /// Time.fixedDeltaTime factor, which FixedUpdate cancels.
    /// </summary>
    private Vector2 velocity = Vector2.zero;
    public Globals.WorldDirection WorldDirection { get { return worldDirection; } }
    CameraManagerRefresh camManager;
    AudioSource AudioSource;
    public CameraManagerRefresh CamManager { get { return camManager; } }

    public bool isAlive = false;
    public bool IsAlive { get { return isAlive; } set { isAlive = value; } }

    //Movevment Stats
    public float horizontalSpeed = 60f;
    public float verticalSpeed = 50f;

    //Boost Stat
    public float boostSpeed = 30f;
    bool isBoosting = false;
    float boostTimeNow = 0f;
    float boostCoolDownTimeNow = 0f;
    bool boostMaxReached = false;
    bool boostReduction = false;
    bool canMove;
    bool movementFree;
    public bool MovementFree { get { return movementFree; } set { movementFree = value; } }
    public bool CanMove { get { return canMove; } set { canMove = value; } }

    /// <summary>
    /// Alpha used for every trail colour set in this class.
    /// </summary>
    float playerTrailAlpha = 0.5f;

    /// <summary>
    /// Respawn point. KillPlayer moves the player here and SetStartPosition updates it at a
    /// checkpoint.
    /// </summary>
    Vector3 startPosition = Vector3.zero;
    public Globals.WorldDirection worldDirection = Globals.WorldDirection.RIGHT;
    public Globals.WorldDirection startWorldDirection = Globals.WorldDirection.RIGHT;
    public Globals.HorizontalDirection startHorizontalDirection = Globals.HorizontalDirection.RIGHT;

    /// <summary>
    /// currentCollectibles is the running count. savedCollectibles is the count banked by
    /// BankCollectibles, and a death rolls the running count back to it.
    /// </summary>
    int currentCollectibles = 0;
    int savedCollectibles = 0;
    bool isFinished = false;
    public bool IsFinished { get { return isFinished; } set { isFinished = value; } }
    /// <summary>
    /// Starts at 1 and rises by one per counted death, so it counts lives used, including the
    /// current one.
    /// </summary>
    int totalAttempts = 1;
    /// <summary>
    /// Colour charge, kept between 0 and MAXCHARGE (10) by the clamps in TakeColourPower and
    /// RefillColourPower.
    /// </summary>
    float soulCharge = MAXCHARGE;

    Globals.Colour gearColour = Globals.Colour.WHITE;
    public Globals.Colour GearColour { get { return gearColour; } set { gearColour = value; } }
    public float BoostSpeed { get { return boostSpeed; } }
    public int CurrentCollectibles { get { return currentCollectibles; } }
    public int SavedCollectibles { get { return savedCollectibles; } }
    public int TotalAttempts { get { return totalAttempts; } }
    public float SoulCharge { get { return soulCharge; } }
    /// <summary>
    /// Name of the colour state last shown. Comparing against it keeps animation triggers and
    /// sounds from repeating every frame while a button is held.
    /// </summary>
    string currentAnimation = WHITE;
    public bool IsDraining { get; set; }
    /// <summary>
    /// Per-colour gates checked before ChangeSoulColour picks a colour. Reset sets them all true.
    /// </summary>
    bool greenColourEnabled = true, blueColourEnabled = true, yellowColourEnabled = true, redColourEnabled = true;
    /// <summary>
    /// True once a colour has been picked. From then on only that colour's button keeps it, until
    /// it reverts to white.
    /// </summary>
    bool gearColourChanged = false;

    float mDecreasePowerTimeNow = 0f;
    float mIncreasePowerTimeNow = 0f;

    Animator anim;
    public AudioClip deathClip, changeColourClip, revertColourClip, bronzeCogClip, silverCogClip, goldCogClip, checkpointClip, finishClip, boostClip, gateClip, rotateClip, teleportClip, reverseClip, rareClip, countdownClip, keyunlockedClip, chronoClip, countDownClip;
    ParticleSystem playerTrail;
    public ParticleSystem greenGateEffect, blueGateEffect, redGateEffect, yellowGateEffect;
    public bool IsBoosting { get { return isBoosting; } }
    public GameObject boostAnimation;
    public GameManagerRefresh gameManager;
    private AudioSource gamepadAudioSource;

    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Fetches the shared audio sources, the first Animator and ParticleSystem among the children,
    /// and the main camera's manager before calling Reset. Reset uses camManager and playerTrail,
    /// so this order matters.
    /// </summary>
    private void Start()
    {
        AudioSource = AudioManagerRefresh.audiosfx;
        gamepadAudioSource = AudioManagerRefresh.gamepadaudiosfx;
        anim = GetComponentInChildren<Animator>();
        playerTrail = GetComponentInChildren<ParticleSystem>();
        camManager = Camera.main.GetComponent<CameraManagerRefresh>();
        Reset();
    }

    /// <summary>
    /// Mirrors the boost sprite to face the horizontal direction: LEFT gives an x scale of -1.3,
    /// anything else +1.3. The y and z scales are kept.
    /// </summary>
    public void CheckBoostDirection()
    {
        if(Globals.WorldHorizontalDirection == Globals.HorizontalDirection.LEFT)
        {
            boostAnimation.transform.localScale = new Vector3(currentBoostScaleX * -1, boostAnimation.transform.localScale.y, boostAnimation.transform.localScale.z);
        }
        else
        {
            boostAnimation.transform.localScale = new Vector3(currentBoostScaleX * 1, boostAnimation.transform.localScale.y, boostAnimation.transform.localScale.z);
        }
    }

    /// <summary>
    /// Seconds since the last DrainHealth call. Regeneration starts only after it reaches
    /// replenishMaxWait (1 s).
    /// </summary>
    float replenishWait = 0.0f;
    float replenishMaxWait = 1.0f;

    /// <summary>
    /// Health regenerates before the running and pause checks, so it also refills while the game is
    /// paused or stopped.
    /// </summary>
    void Update()
    {
        ReplenishHealth();
        if (gameManager == null || !gameManager.IsGameRunning || gameManager.isGamePaused)
            return;
        
        // Movement, boost and colour input are processed only while the player is alive and
        // allowed to move. The colour input is also skipped during tutorial triggers.
        if (isAlive && canMove)
        {
            UpdateMovement();
            BoostPlayer();
            if(!GameManagerRefresh.Instance.IsTutorialTrigger)
                ChangeSoulColour();

            // A sprite that no camera renders counts as leaving the screen. The flag is set first
            // so that KillPlayer takes its edge-kill branch.
            if (spriteRenderer != null && !spriteRenderer.isVisible)
			{
				DeathEdgeKill = true;
                KillPlayer();
                Debug.Log("Player: player sprite off edge of screen? Killing player..");
            }
        }
    }

    /// <summary>
    /// Physics step: applies the velocity computed in Update while the player is alive and may
    /// move, and otherwise holds the body still. Unlike Update it does not check for pause.
    /// </summary>
    private void FixedUpdate()
    {
        if (gameManager == null || !gameManager.IsGameRunning)
            return;

        if (isAlive && canMove)
        {
            // The fixedDeltaTime inside velocity cancels here. With horizontalSpeed 60, no boost
            // and RotateSpeed r, the body moves at 60 * 0.02 * r = 1.2r units per second whatever
            // the physics timestep is. A full boost of 60 doubles that to 2.4r.
            GetComponent<Rigidbody2D>().velocity = velocity * (0.02f / Time.fixedDeltaTime);
        }
        else
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Only the rigidbody is stopped. The velocity field is kept, so the next FixedUpdate reapplies
    /// it if the player is alive and can move.
    /// </summary>
    public void StopMovement()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        ChangeSoulColourWhite();
    }

    /// <summary>
    /// Full restart at the origin. KillPlayer runs before Reset, so a live player still gets a
    /// counted death and a delayed PlayerReset, and Reset then restores the starting state.
    /// </summary>
    public void ResetPlayer()
    {
        StopMovement();
        transform.position = Vector3.zero;
        Globals.WorldHorizontalDirection = startHorizontalDirection;
        worldDirection = startWorldDirection;
        KillPlayer();
        Reset();
    }

    /// <summary>
    /// Every tile class is reset with false, including save, finish and chrono tiles, which the
    /// death-time ResetTiles leaves alone.
    /// </summary>
    public void ResetAllTiles()
    {
        ReverseTile.MassReset(false);
        GateTile.MassReset(false);
        WarpTile.MassReset(false);
        LockTile.MassReset(false);
        KeyTile.MassReset(false);
        BoostTile.MassReset(false);
        CollectibleTile.MassReset(false);
        SaveTile.MassReset(false);
        FinishTile.MassReset(false);
        ChronoTile.MassReset(false);
        RotateTile.MassReset(false);
        HurtTile.MassReset(false);
        RareCollectibleTile.MassReset(false);
    }

    /// <summary>
    /// Returns everything to a fresh level start: facing right at the origin, full health and
    /// charge, no collectibles, one attempt, all colours enabled. It ends by resetting every tile.
    /// It needs camManager and boostAnimation, so it must not run before Start has fetched them.
    /// </summary>
    public void Reset()
    {
        worldDirection = Globals.WorldDirection.RIGHT;
        startWorldDirection = Globals.WorldDirection.RIGHT;

        Globals.WorldHorizontalDirection = Globals.HorizontalDirection.RIGHT;
        // The start direction is copied from the global after that global is set, so a later
        // PlayerReset restores RIGHT.
        startHorizontalDirection = Globals.WorldHorizontalDirection;

        savedCollectibles = 0;
        currentCollectibles = 0;

        PlayerHealth = 1.0f;
        totalAttempts = 1;
        startPosition = Vector3.zero;
        transform.position = startPosition;
        isAlive = true;
        movementFree = false;
        currentAnimation = WHITE;
        soulCharge = MAXCHARGE;

        greenColourEnabled = true; blueColourEnabled = true; yellowColourEnabled = true; redColourEnabled = true;
        gearColourChanged = false;

        gearColour = Globals.Colour.WHITE;
        // Runs after the global direction is reset, so the boost sprite faces right.
        CheckBoostDirection();

        canMove = true;
        boostAnimation.SetActive(false);

        camManager.helper = false;
        DeathEdgeKill = false;
        ResetAllTiles();
    }

    /// <summary>
    /// Sends the player back to the origin facing right. It clears save, collectible and chrono
    /// tiles, the attempt count and the banked collectibles, then adds one to the stored attempt
    /// count for the current level. currentCollectibles is not changed here.
    /// </summary>
    public void RestartPunish()
    {
        worldDirection = Globals.WorldDirection.RIGHT;
        startWorldDirection = Globals.WorldDirection.RIGHT;

        Globals.WorldHorizontalDirection = Globals.HorizontalDirection.RIGHT;
        startHorizontalDirection = Globals.WorldHorizontalDirection;

        startPosition = Vector3.zero;
        transform.position = startPosition;
        SaveTile.MassReset(false);
        CollectibleTile.MassReset(false);
        ChronoTile.MassReset(false);
        totalAttempts = 1;
        startPosition = Vector3.zero;
        CancelBoost();
        savedCollectibles = 0;
    
		SaveLoadManager.Instance.GameData.Levels [SaveLoadManager.Instance.GameData.CurrentLevel].Attempts++;
    }

    /// <summary>
    /// Fires the ripple effect at the player's position if the main camera has a RippleScript.
    /// Otherwise it does nothing.
    /// </summary>
    public void DoRipple()
    {
        RippleScript ripple = Camera.main.GetComponent<RippleScript>();
        if(ripple != null)
        {
            ripple.Boom(transform.position);
        }
    }

    /// <summary>
    /// Shakes the camera only if the main camera has a CameraShake component.
    /// </summary>
    public void DoShake()
    {
        CameraShake shake = Camera.main.GetComponent<CameraShake>();
        if(shake != null)
        {
            shake.DoShake();
        }
    }

	/// <summary>
	/// Set by Update when the sprite goes off screen. KillPlayer reads it to choose its
	/// immediate-reset branch and then clears it.
	/// </summary>
	public bool DeathEdgeKill { get; set; }

	/// <summary>
	/// Health runs from 0 to 1. Reset sets it to 1, and DrainHealth and ReplenishHealth clamp it
	/// into that range.
	/// </summary>
	public float PlayerHealth{ get; set; }

    /// <summary>
    /// Called per frame by whatever hurts the player. Drain is 1.2 per second times the multiplier,
    /// doubled on HARD and multiplied by 1000 on INSANE. With a multiplier of 1, full health lasts
    /// about 0.83 s on normal, 0.42 s on HARD and under a millisecond on INSANE. Tutorials take no
    /// damage.
    /// </summary>
    public void DrainHealth(float multiplyer)
    {
        if (gameManager.isTutorial)
            return;

        float drainRate = 2f - 0.8f;

        if (PlayGameMenuManager.Difficulty == Globals.Difficulty.HARD)
        {
            multiplyer *= 2f;
        }
        else if(PlayGameMenuManager.Difficulty == Globals.Difficulty.INSANE)
        {
            multiplyer *= 1000f;
        }

        drainRate *= multiplyer;

        PlayerHealth -= drainRate * Time.deltaTime;

        // The death check runs before the clamp, so a drain that overshoots below zero still
        // kills.
        if (PlayerHealth <= 0f)
        {
            KillPlayer();
        }
        PlayerHealth = Mathf.Clamp(PlayerHealth, 0f, 1f);
        // Any drain restarts the one-second wait before regeneration.
        replenishWait = 0f;
    }

    /// <summary>
    /// Once health is below 1 it first waits replenishMaxWait seconds, then regains 0.5 per second.
    /// From empty that is 1 s of waiting plus 2 s of refilling.
    /// </summary>
    public void ReplenishHealth()
    {
        if(PlayerHealth < 1f)
        {
            if(replenishWait < replenishMaxWait)
            {
                replenishWait += Time.deltaTime;
            }
            else
            {
                float replenishRate = 1f - 0.5f;
                PlayerHealth += replenishRate * Time.deltaTime;
                PlayerHealth = Mathf.Clamp(PlayerHealth, 0.0f, 1.0f);
            }
        }

    }

    /// <summary>
    /// Handles every death. A counted death (not fake, not off-screen, player alive) shows the
    /// death pose and resets after a one-second delay. Fake kills, off-screen kills and repeat
    /// calls while already dead reset at once. The colour state always goes back to white, and the
    /// running collectibles roll back to the banked count.
    /// </summary>
    public void KillPlayer(bool fakeKill = false)
    {
        gameManager.PlayExplosion();

        if(!fakeKill)
            PlayDeathAudio();

        // canMove is cleared before ChangeSoulColourWhite, which stops the revert sound from
        // playing on death.
        canMove = false;

        velocity = Vector2.zero;
        soulCharge = MAXCHARGE;
        ChangeSoulColourWhite();
        gearColourChanged = false;
        gearColour = Globals.Colour.WHITE;
        currentCollectibles = savedCollectibles;

        // A counted death needs all three conditions. The single & still evaluates isAlive even
        // when DeathEdgeKill is true.
        if (!fakeKill && !DeathEdgeKill & isAlive)
        {
            totalAttempts += 1;
            isAlive = false;
			if (!gameManager.isTutorial) {
				SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels [SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].Attempts += 1;
                // Only a lives value of 99 or less is counted down; larger values are left as they
                // are. For example, 3 lives becomes 2 and play goes on, while 1 becomes 0 and ends
                // the run.
                if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives <= 99)
                {
                    SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives -= 1;
                    if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives <= 0)
                    {
                        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives = PlayGameMenuManager.GAUNTLET_MODE_OFF;
                        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.TotalFinishTime = 0.0;
                        SaveLoadManagerRefresh.Instance.SaveProgress(false);
                        GameManagerRefresh.Instance.ShowGameOver();
                        // Game over returns early, skipping the death pose, the reset coroutine,
                        // the clamp change and the move to the start position.
                        return;
                    }
                }
			}

            CancelBoost();
            CheckBoostDirection();
            isBoosting = false;
            boostSpeed = 0f;
            camManager.CurrentCameraMode = CameraManagerRefresh.CameraMode.DEATHPOSE;
            HidePlayer();
            // The coroutine is started by its name as a string, so renaming StartPlayerReset would
            // break this call without a compile error.
            StartCoroutine("StartPlayerReset");
        }
        else
        {
			// Off-screen deaths count an attempt and a gauntlet life the same way as the counted
			// path. Fake kills skip all bookkeeping.
			if (DeathEdgeKill)
            {
                totalAttempts += 1;

                if (!gameManager.isTutorial)
                {
                    // Off-screen deaths call PlayExplosion a second time, after the call at the
                    // top of the method.
                    gameManager.PlayExplosion();
                    SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.Levels[SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.CurrentLevel].Attempts += 1;
                    if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives <= 99)
                    {
                        SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives -= 1;
                        if (SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives <= 0)
                        {
                            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.GauntletLives = PlayGameMenuManager.GAUNTLET_MODE_OFF;
                            SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.TotalFinishTime = 0.0;
                            SaveLoadManagerRefresh.Instance.SaveProgress(false);
                            GameManagerRefresh.Instance.ShowGameOver();
                            return;
                        }
                    }
                }
			}

			isAlive = false;
			DeathEdgeKill = false;
			// These kills reset straight away, with no death pose or delay.
			PlayerReset();
        }
        
        // Both branches end by turning the clamp off and placing the player at the respawn point.
        // On the counted path this happens about a second before PlayerReset runs.
        gameManager.TurnOffClamp();
        transform.position = startPosition;
    }

    /// <summary>
    /// Delay before the counted-death reset, which gives the death pose one second on screen.
    /// </summary>
    IEnumerator StartPlayerReset()
    {
        yield return new WaitForSeconds(1f);
        PlayerReset();
    }

    /// <summary>
    /// Hides the animated sprite and the trail. Colliders and the GameObject itself stay active.
    /// </summary>
    public void HidePlayer()
    {
        anim.GetComponent<Renderer>().enabled = false;
        playerTrail.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverses HidePlayer. The trail is only restored when the Animator was found.
    /// </summary>
    public void ShowPlayer()
    {
        if (anim != null)
        {
            anim.GetComponent<Renderer>().enabled = true;
            playerTrail.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lets PlayerReset run even when the game is not running, and is cleared by it.
    /// </summary>
    public bool pauseDeath = false;

    /// <summary>
    /// Restores the player after a death: checkpoint directions, camera rotation, FOLLOW camera
    /// mode with the clamp in place, no boost, reset hazard tiles and a visible sprite. Since
    /// UpdateMovement stops early in FOLLOW mode, the player stays still until the camera manager
    /// leaves that mode.
    /// </summary>
    public void PlayerReset()
    {
        if (!gameManager.IsGameRunning && !pauseDeath)
            return;

        worldDirection = startWorldDirection;
        Globals.WorldHorizontalDirection = startHorizontalDirection;
        // The rotation is matched to the camera both before and after ResetRotation, so it ends up
        // equal to the camera's restored rotation.
        transform.localRotation = camManager.LocalCamera.transform.localRotation;
        // Pairs with SaveRotateTarget in SetStartWorldDirection, bringing back the rotation saved
        // at the last checkpoint.
        camManager.LoadRotateTarget();
        pauseDeath = false;

        if (camManager != null)
        {
            camManager.CurrentCameraMode = CameraManagerRefresh.CameraMode.FOLLOW;
            camManager.helper = false;
            MoveClamp();
            gameManager.clamp.SetActive(true);
            camManager.ResetRotation(camManager.rotateTarget);
            transform.localRotation = camManager.LocalCamera.transform.localRotation;
        }


        CancelBoost();
        CheckBoostDirection();
        ResetTiles();
        ShowPlayer();   
    }

    /// <summary>
    /// Puts the clamp 0.48 units ahead of the camera along the current world direction, at the
    /// camera's own depth. For RIGHT with the camera at x = 10 it goes to x = 10.48.
    /// </summary>
    public void MoveClamp()
    {
        switch (worldDirection)
        {
            case Globals.WorldDirection.RIGHT:
                gameManager.clamp.transform.position = new Vector3(camManager.LocalCamera.transform.position.x + 0.48f, camManager.LocalCamera.transform.position.y, camManager.LocalCamera.transform.position.z);
                break;
            case Globals.WorldDirection.LEFT:
                gameManager.clamp.transform.position = new Vector3(camManager.LocalCamera.transform.position.x - 0.48f, camManager.LocalCamera.transform.position.y, camManager.LocalCamera.transform.position.z);
                break;
            case Globals.WorldDirection.UP:
                gameManager.clamp.transform.position = new Vector3(camManager.LocalCamera.transform.position.x, camManager.LocalCamera.transform.position.y + 0.48f, camManager.LocalCamera.transform.position.z);
                break;
            case Globals.WorldDirection.DOWN:
                gameManager.clamp.transform.position = new Vector3(camManager.LocalCamera.transform.position.x, camManager.LocalCamera.transform.position.y - 0.48f, camManager.LocalCamera.transform.position.z);
                break;
        }
    }

    /// <summary>
    /// Used while the player is dead: resets the hazard tiles and turns the clamp on again.
    /// </summary>
    public void ResetOnRelease()
    {
        if (!isAlive)
        {
            ResetTiles();
            gameManager.TurnOnClamp();
        }
    }

    /// <summary>
    /// Death-time tile reset. Save, finish and chrono tiles are left as they are, so checkpoint
    /// progress survives a death. The flag passed differs per tile type.
    /// </summary>
    private void ResetTiles()
    {
        ReverseTile.MassReset(true);
        BoostTile.MassReset(true);
        GateTile.MassReset(false);
        WarpTile.MassReset(true);
        LockTile.MassReset(false);
        KeyTile.MassReset(true);
        HurtTile.MassReset(false);
        RotateTile.MassReset(true);
        CollectibleTile.MassReset(false);
        RareCollectibleTile.MassReset(false);
    }

    /// <summary>
    /// The velocity is cleared first, so any early return leaves the player standing still for this
    /// frame.
    /// </summary>
    private void UpdateMovement()
    {
        if (isAlive)
        {
            velocity = Vector2.zero;

            //Horizontal
            float horizontalMovement = GetHorizontalMovement();
            float verticalMovement = GetVerticalDirection();
            // Both inputs are read before this check, but none is applied while the camera is in
            // FOLLOW mode.
            if (camManager.cameraMode == CameraManagerRefresh.CameraMode.FOLLOW)
                return;

            PlayerMovement(horizontalMovement, verticalMovement);
        }
    }

    /// <summary>
    /// Auto-run: with no input or forward input the player moves forward at horizontalSpeed plus
    /// boostSpeed. Pushing against the travel direction backs up at half speed, scaled by stick
    /// deflection. Vertical input moves sideways to the travel direction. The world direction
    /// chooses the axis and sign for each part.
    /// </summary>
    private void PlayerMovement(float x, float y)
    {
        // Free movement drops any boost before the speed is computed.
        if (movementFree)
            boostSpeed = 0f;

        switch (Globals.WorldHorizontalDirection)
        {
            // When facing right, forward is +x for RIGHT, -x for LEFT, -y for DOWN and +y for UP.
            // Vertical input maps to +y, -y, +x and -x in the same order.
            case Globals.HorizontalDirection.RIGHT:
                switch (worldDirection)
                {
                    //default
                    case Globals.WorldDirection.RIGHT:
                        //movement
                        if (x < 0.0f)
                        {
                            // x is negative here, so the product points backwards. At x = -1 the
                            // body moves at -0.6r units per second after FixedUpdate's scaling.
                            velocity.x = (x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            // Forward speed does not depend on how far the stick is pushed. Any x
                            // of 0 or more gives full speed.
                            velocity.x = (horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            // Sideways speed is not scaled by RotateSpeed. At y = 1 it comes to 50
                            // * 0.02 = 1 unit per second.
                            velocity.y = (y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.y = 0.0f;
                        }
                        break;
                    //180
                    case Globals.WorldDirection.LEFT:
                        //movement
                        if (x < 0.0f)
                        {
                            velocity.x = -(x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.x = -(horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.y = -(y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.y = 0.0f;
                        }
                        break;
                    //nega 90
                    case Globals.WorldDirection.DOWN:
                        //movement
                        if (x < 0.0f)
                        {
                            velocity.y = -(x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.y = -(horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.x = (y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.x = 0.0f;
                        }

                        break;
                    //90
                    case Globals.WorldDirection.UP:
                        //movement
                        if (x < 0.0f)
                        {
                            velocity.y = (x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.y = (horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.x = -(y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.x = 0.0f;
                        }

                        break;
                }
                break;
            // When facing left, every forward direction flips sign and reverse is triggered by
            // positive x. The vertical mapping is the same as when facing right.
            case Globals.HorizontalDirection.LEFT:
                switch (worldDirection)
                {
                    //default
                    case Globals.WorldDirection.RIGHT:
                        //movement
                        if (x > 0.0f)
                        {
                            velocity.x = (x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.x = -(horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.y = (y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.y = 0.0f;
                        }
                        break;
                    //180
                    case Globals.WorldDirection.LEFT:
                        //movement
                        if (x > 0.0f)
                        {
                            velocity.x = -(x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.x = (horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.y = -(y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.y = 0.0f;
                        }
                        break;
                    //nega 90
                    case Globals.WorldDirection.DOWN:
                        //movement
                        if (x > 0.0f)
                        {
                            velocity.y = -(x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.y = (horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.x = (y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.x = 0.0f;
                        }

                        break;
                    //90
                    case Globals.WorldDirection.UP:
                        //movement
                        if (x > 0.0f)
                        {
                            velocity.y = (x * horizontalSpeed * Time.fixedDeltaTime) * REVERSE_DAMPER * camManager.RotateSpeed;
                        }
                        else
                        {
                            velocity.y = -(horizontalSpeed + boostSpeed) * Time.fixedDeltaTime * camManager.RotateSpeed;
                        }

                        if (y != 0.0f)
                        {
                            velocity.x = -(y * verticalSpeed) * Time.fixedDeltaTime;
                        }
                        else
                        {
                            velocity.x = 0.0f;
                        }

                        break;
                }
                break;
        }
        test = camManager.rotateTarget;
    }

    public int test = 0;

    /// <summary>
    /// The argument is written straight into the quaternion's z component, keeping x, y and w, so
    /// it is a raw component and not an angle.
    /// </summary>
    public void ChangeRotation(float rotate)
    {
        transform.localRotation = new Quaternion(transform.localRotation.x, transform.localRotation.y, rotate, transform.localRotation.w);
    }

    /// <summary>
    /// Uses keyboard axes unless an InputWrapper exists, in which case its left stick replaces
    /// them. The dead zone is applied to the whole stick vector before x is taken, so a small
    /// diagonal push affects both axes the same way.
    /// </summary>
    private float GetHorizontalMovement()
    {
        // Get raw input from both X and Y axis
        var direction = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        if (InputWrapper.Instance != null)
        {
            direction = InputWrapper.Instance.WiiUGetLeftStickInput();
        }
        // Check the dead zones
        // Horizontal
        if (direction.magnitude < HORIZONTAL_DEAD_ZONE)
        {
            direction = Vector2.zero;
        }
        else
        {
            // Rescales magnitude so the dead-zone edge maps to 0 and full deflection to 1. A stick
            // at (0.5, 0) has magnitude 0.5 and returns (0.5 - 0.03) / 0.97 ≈ 0.485.
            direction = direction.normalized * ((direction.magnitude - HORIZONTAL_DEAD_ZONE) / (1 - HORIZONTAL_DEAD_ZONE));
        }

        return direction.x;
    }

    /// <summary>
    /// Length of the boost ramp-up. Each AddBoost adds 0.5, up to 2, and it drops back to 0 once
    /// the ramp finishes.
    /// </summary>
    private float cooldown = 0f;

    /// <summary>
    /// Starts a fresh boost from zero speed. Repeated boosts before a ramp ends lengthen the next
    /// ramp, since cooldown keeps growing: three quick boosts give 1.5. Ignored during free
    /// movement or when dead.
    /// </summary>
    public void AddBoost()
    {
        if (movementFree || !isAlive)
            return;

        boostSpeed = 0f; boostTimeNow = 0f; boostCoolDownTimeNow = 0f;
        isBoosting = true; boostMaxReached = false; boostReduction = false;
        cooldown += 0.5f;

        if (cooldown > 2f)
            cooldown = 2f;
            
        boostAnimation.SetActive(true);
    }

    /// <summary>
    /// Stops the boost at once. It does not touch cooldown or boostMaxReached, which AddBoost
    /// resets itself.
    /// </summary>
    public void CancelBoost()
    {
        boostSpeed = 0f; boostTimeNow = 0f;
        isBoosting = false;
        boostAnimation.SetActive(false);
    }

    /// <summary>
    /// Two phases. While Utilities.Wait on boostTimeNow has not reported the cooldown as passed,
    /// speed grows by 5 each frame up to 60. After that, each time the BOOST_DURATION wait reports
    /// done, speed drops by 2.5. When it reaches zero or less the boost ends and its sprite is
    /// hidden. From a full 60 that takes 24 decay steps.
    /// </summary>
    public void BoostPlayer()
    {
        if (!isBoosting && !movementFree)
            return;

        if (!boostMaxReached)
        {
            if (Utilities.Wait(ref boostTimeNow, cooldown))
            {
                boostMaxReached = true;
                // Clearing cooldown here means the next AddBoost starts its ramp length from 0.5
                // again.
                cooldown = 0f;
            }
            else
            {
                boostSpeed += BOOST_INCREMENT;
                if (boostSpeed >= BOOST_MAX)
                {
                    boostSpeed = BOOST_MAX;
                }
            }
        }
        else if (boostMaxReached && Utilities.Wait(ref boostCoolDownTimeNow, BOOST_DURATION))
        {
            boostSpeed -= BOOST_INCREMENT * 0.5f;

            if (boostSpeed <= 0f)
            {
                isBoosting = false;
                boostAnimation.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same input source and dead-zone rescaling as GetHorizontalMovement, but returns the y
    /// component.
    /// </summary>
    private float GetVerticalDirection()
    {
        // Get raw input from both X and Y axis
        var direction = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        if (InputWrapper.Instance != null)
        {
            direction = InputWrapper.Instance.WiiUGetLeftStickInput();
        }
        // Check the dead zones
        if (direction.magnitude < VERTICAL_DEAD_ZONE)
        {
            direction = Vector2.zero;
        }
        else
        {
            direction = direction.normalized * ((direction.magnitude - VERTICAL_DEAD_ZONE) / (1 - VERTICAL_DEAD_ZONE));
        }

        return direction.y;
    }

    /// <summary>
    /// Scales collectible value by difficulty and truncates toward zero: on EASY 10 becomes 7 (from
    /// 7.5), on INSANE 10 becomes 12 (from 12.5). HARD and any other difficulty keep the value.
    /// Nothing is added while the player cannot move.
    /// </summary>
    public void AddPoints(int pCollectibleWorth)
    {
        if (!canMove)
            return;

		if (PlayGameMenuManager.Difficulty == Globals.Difficulty.EASY)
        {
            pCollectibleWorth = (int)(pCollectibleWorth * 0.75f);
        }
        else if (PlayGameMenuManager.Difficulty == Globals.Difficulty.HARD)
        {
            pCollectibleWorth = (int)((pCollectibleWorth * 1f));
        }
        else if (PlayGameMenuManager.Difficulty == Globals.Difficulty.INSANE)
        {
            pCollectibleWorth = (int)(pCollectibleWorth * 1.25f);
        }
        
        currentCollectibles += pCollectibleWorth;
    }

    /// <summary>
    /// Unlike AddPoints, a bonus is not scaled by difficulty and is added even when the player
    /// cannot move.
    /// </summary>
    public void AddBonus(int pBonus)
    {
        currentCollectibles += pBonus;
    }

    public void SetCamera(CameraManagerRefresh pCameraManager)
    {
        camManager = pCameraManager;
    }

	/// <summary>
	/// Turns the clamp off and switches the camera helper on toward a point offset from the player
	/// by 0.005 units per screen pixel. For a 1920-pixel-wide screen that is 9.6 units along x. For
	/// UP and DOWN the offset is also multiplied by the integer value of the horizontal direction.
	/// </summary>
	public void StartCameraCatchUp()
	{
		GameManagerRefresh.Instance.clamp.SetActive (false);
		camManager.helper = true;
		switch (WorldDirection)
		{
			case Globals.WorldDirection.RIGHT:
				camManager.targetPosition = new Vector3 (transform.position.x - Screen.width * 0.005f, transform.position.y, transform.position.z);
				break;
			case Globals.WorldDirection.LEFT:
				camManager.targetPosition = new Vector3 (transform.position.x + Screen.width * 0.005f, transform.position.y, transform.position.z);
				break;
			case Globals.WorldDirection.UP:
				camManager.targetPosition = new Vector3 (transform.position.x, transform.position.y + Screen.height * 0.005f * (int) Globals.WorldHorizontalDirection, transform.position.z);
				break;
			case Globals.WorldDirection.DOWN:
				camManager.targetPosition = new Vector3 (transform.position.x, transform.position.y - Screen.height * 0.005f * (int) Globals.WorldHorizontalDirection, transform.position.z);
				break;
		}
	}

    private bool GreenButtonPressed()
    {
		// The green helper reads the wrapper's B button. Each colour helper reads the button
		// that its colour is on: green B, blue Y, yellow X and red A.
		if (InputWrapper.Instance != null)
			return InputWrapper.Instance.ButtonBPressed;
			
		// With no InputWrapper instance each colour helper returns true, so every colour button
		// counts as held. ChangeSoulColour then picks green whenever charge and the green flag
		// allow it, and the charge keeps draining.
		return true;
    }

    private bool BlueButtonPressed()
    {
		if (InputWrapper.Instance != null)
			return InputWrapper.Instance.ButtonYPressed;
			
		return true;
    }

    private bool YellowButtonPressed()
    {
		if (InputWrapper.Instance != null)
			return InputWrapper.Instance.ButtonXPressed;
			
		return true;
    }

    private bool RedButtonPressed()
    {
        if (InputWrapper.Instance != null)
            return InputWrapper.Instance.ButtonAPressed;
        
        return true;
    }

    /// <summary>
    /// Maps held colour buttons to the soul colour, then updates the charge. During free movement
    /// it only drops the shown state back to white with a revert sound, leaving gearColour and the
    /// animator untouched.
    /// </summary>
    private void ChangeSoulColour()
    {
        if (MovementFree)
        {
            if (currentAnimation != WHITE)
            {
                gearColourChanged = false;
                currentAnimation = WHITE;

                if (AudioSource != null)
                {
                    AudioSource.PlayOneShot(revertColourClip, AudioManagerRefresh.SFXVolume);
                }

                if (gamepadAudioSource != null)
                {
                    gamepadAudioSource.PlayOneShot(revertColourClip, AudioManagerRefresh.GamePadSFXVolume);
                }
            }
        }
        else if (canMove)
        {
            // Selection phase, entered when no colour is latched or the colour is white. The first
            // pressed, enabled colour wins in the order green, blue, yellow, red, and only while
            // charge remains.
            if (!gearColourChanged || gearColour == Globals.Colour.WHITE)
            {
                if (GreenButtonPressed() && soulCharge > 0f && greenColourEnabled)
                {
                    gearColour = Globals.Colour.GREEN;
                    gearColourChanged = true;
                    // The animation trigger, sounds and trail colour run only on a real change, so
                    // holding the same button does not repeat them.
                    if (currentAnimation != GREEN)
                    {
                        currentAnimation = GREEN;
                        if(anim != null)
                            anim.SetTrigger("green");

                        if (AudioSource != null)
                        {
                            AudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.SFXVolume);
                        }

                        if (gamepadAudioSource != null)
                        {
                            gamepadAudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.GamePadSFXVolume);
                        }

                        // The trail's RGB matches the colour and its alpha stays at
                        // playerTrailAlpha.
                        playerTrail.startColor = new Vector4(0, 1, 0, playerTrailAlpha);
                    }
                }
                else if (soulCharge > 0f && blueColourEnabled && BlueButtonPressed())
                {
                    gearColour = Globals.Colour.BLUE;
                    gearColourChanged = true;
                    if (currentAnimation != BLUE)
                    {
                        currentAnimation = BLUE;
                        if (anim != null)
                            anim.SetTrigger("blue");

                        if (AudioSource != null)
                        {
                            AudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.SFXVolume);
                        }

                        if (gamepadAudioSource != null)
                        {
                            gamepadAudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.GamePadSFXVolume);
                        }

                        playerTrail.startColor = new Vector4(0, 0, 1, playerTrailAlpha);
                    }
                }
                else if (soulCharge > 0f && yellowColourEnabled && YellowButtonPressed())
                {
                    gearColour = Globals.Colour.YELLOW;
                    gearColourChanged = true;
                    if (currentAnimation != YELLOW)
                    {
                        currentAnimation = YELLOW;
                        if (anim != null)
                            anim.SetTrigger("yellow");

                        if (AudioSource != null)
                        {
                            AudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.SFXVolume);
                        }

                        if (gamepadAudioSource != null)
                        {
                            gamepadAudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.GamePadSFXVolume);
                        }

                        playerTrail.startColor = new Vector4(1, 1, 0, playerTrailAlpha);
                    }
                }
                else if (soulCharge > 0f && redColourEnabled && RedButtonPressed())
                {
                    gearColour = Globals.Colour.RED;
                    gearColourChanged = true;
                    if (currentAnimation != RED)
                    {
                        currentAnimation = RED;
                        if (anim != null)
                            anim.SetTrigger("red");

                        if (AudioSource != null)
                        {
                            AudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.SFXVolume);
                        }

                        if (gamepadAudioSource != null)
                        {
                            gamepadAudioSource.PlayOneShot(changeColourClip, AudioManagerRefresh.GamePadSFXVolume);
                        }

                        playerTrail.startColor = new Vector4(1, 0, 0, playerTrailAlpha);
                    }
                }
            }
            else
            {
                // Latched phase: only the chosen colour's button is checked. Releasing it or
                // running out of charge reverts to white, even if another colour button is held. A
                // new colour can only be picked on a later frame.
                switch (gearColour)
                {
                    case Globals.Colour.GREEN:
                        if (soulCharge <= 0f || !GreenButtonPressed())
                        {
                            ChangeSoulColourWhite();
                        }
                        break;
                    case Globals.Colour.BLUE:
                        if (soulCharge <= 0f || !BlueButtonPressed())
                        {
                            ChangeSoulColourWhite();
                        }
                        break;
                    case Globals.Colour.YELLOW:
                        if (soulCharge <= 0f || !YellowButtonPressed())
                        {
                            ChangeSoulColourWhite();
                        }
                        break;
                    case Globals.Colour.RED:
                        if (soulCharge <= 0f || !RedButtonPressed())
                        {
                            ChangeSoulColourWhite();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Charge drains one per second while a colour button is held and refills at 0.5 per
        // second otherwise, clamped to 0..10. This runs every frame, including during free
        // movement.
        TakeColourPower();
        RefillColourPower();
    }

    /// <summary>
    /// Drains 1 unit per second while any colour button is held. A full charge of 10 therefore
    /// lasts 10 seconds of holding.
    /// </summary>
    private void TakeColourPower()
    {
        if (BlueButtonPressed() || YellowButtonPressed() || GreenButtonPressed() || RedButtonPressed())
        {
            if (soulCharge > 0f)
            {
                soulCharge -= Time.deltaTime;
            }
        }

        soulCharge = Mathf.Clamp(soulCharge, 0f, MAXCHARGE);
    }

    /// <summary>
    /// Restores the charge to MAXCHARGE. The clamp leaves that value unchanged.
    /// </summary>
    public void FullCharge()
    {
        soulCharge = MAXCHARGE;
        soulCharge = Mathf.Clamp(soulCharge, 0f, MAXCHARGE);
    }

    /// <summary>
    /// Refills only when no colour button is held. At 0.5 per second, going from empty to 10 takes
    /// 20 seconds.
    /// </summary>
    private void RefillColourPower()
    {
        if (!BlueButtonPressed() && !YellowButtonPressed() && !GreenButtonPressed() && !RedButtonPressed())
        {
            soulCharge += Time.deltaTime * 0.5f;
        }
        soulCharge = Mathf.Clamp(soulCharge, 0f, MAXCHARGE);
    }

    /// <summary>
    /// Returns to white when a colour is shown or when the player is dead, so a dead player always
    /// gets the white trigger again. The revert sound plays only while the player is alive and can
    /// move, which keeps death and disable paths silent.
    /// </summary>
    private void ChangeSoulColourWhite()
    {
        if (currentAnimation != WHITE || !isAlive)
        {
            currentAnimation = WHITE;
            gearColour = Globals.Colour.WHITE;
            gearColourChanged = false;
            if (anim != null)
                anim.SetTrigger("white");

            if (AudioSource != null && isAlive && canMove)
            {
                AudioSource.PlayOneShot(revertColourClip, AudioManagerRefresh.SFXVolume);
            }

            if (gamepadAudioSource != null && isAlive && canMove)
            {
                gamepadAudioSource.PlayOneShot(revertColourClip, AudioManagerRefresh.GamePadSFXVolume);
            }

            playerTrail.startColor = new Vector4(1, 1, 1, playerTrailAlpha);
        }
    }

    public float CamDelay { get; set;}

    /// <summary>
    /// Steps the world direction by one, with a negative target stepping up and any other value
    /// stepping down. It wraps past UP to RIGHT and below 0 to UP, so the enum order sets the
    /// rotation sense.
    /// </summary>
    public void UpdateRotation(float pTartgetRotation)
    {
        if (pTartgetRotation < 0)
        {
            worldDirection = worldDirection + 1;

            if (worldDirection > Globals.WorldDirection.UP)
            {
                worldDirection = Globals.WorldDirection.RIGHT;
            }
        }
        else
        {
            worldDirection = worldDirection - 1;

            if (worldDirection < 0)
            {
                worldDirection = Globals.WorldDirection.UP;
            }
        } 
        
        // Cleared so the old direction's velocity is not applied before Update recomputes it.
        velocity = Vector2.zero;
    }

    /// <summary>
    /// Checkpoint hook. KillPlayer moves the player to this position after every death.
    /// </summary>
    internal void SetStartPosition(Vector3 pSavePosition)
    {
        startPosition = pSavePosition;
    }

    /// <summary>
    /// Saves the current world and horizontal directions along with the camera rotation target.
    /// PlayerReset restores all three.
    /// </summary>
    internal void SetStartWorldDirection()
    {
        startWorldDirection = worldDirection;
        startHorizontalDirection = Globals.WorldHorizontalDirection;
        camManager.SaveRotateTarget();
    }

    /// <summary>
    /// Banks the running count, so later deaths roll back only to this value.
    /// </summary>
    internal void BankCollectibles()
    {
        savedCollectibles = currentCollectibles;
    }

    /// <summary>
    /// Stops the player and leaves it unable to move, with no boost, a white colour and a FOLLOW
    /// camera. It also sets the camera's delay timer to 2.
    /// </summary>
    internal void DisablePlayer()
    {
        velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        movementFree = true;
        canMove = false;
        CancelBoost();
        camManager.cameraMode = CameraManagerRefresh.CameraMode.FOLLOW;
        ChangeSoulColourWhite();
        camManager.delayTimeNow = 2f;
    }

    /// <summary>
    /// Freezes the player and sets gearColour to white without animation or sound. It saves the
    /// camera state before switching the camera to STATIONARY and marking it paused.
    /// </summary>
    public void PausePlayer()
    {
        gearColour = Globals.Colour.WHITE;
        velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        movementFree = true;
        canMove = false;
        CamManager.SaveState();
        CamManager.cameraMode = CameraManagerRefresh.CameraMode.STATIONARY;
        CamManager.wasPaused = true;
    }

    /// <summary>
    /// Lets the player move again, revives it if needed and asks the camera to restore its saved
    /// state.
    /// </summary>
    public void UnPausePlayer()
    {
        movementFree = false;
        canMove = true;
        if (!isAlive)
            isAlive = true;
        CamManager.CheckState();
        
        // If the restored camera is in its death pose, a fake kill finishes the death with no
        // sound or attempt count, and the player resets at once.
        if (CamManager.cameraMode == CameraManagerRefresh.CameraMode.DEATHPOSE)
            KillPlayer(true);
        else if (CamManager.cameraMode == CameraManagerRefresh.CameraMode.STATIONARY)
            return;
    }
    
    /// <summary>
    /// Every sound helper returns early when the main audio source is missing, so the gamepad copy
    /// is skipped too. Otherwise the clip plays on both sources at their own volumes.
    /// </summary>
    public void PlayBoostAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(boostClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(boostClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayReverseAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(reverseClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(reverseClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayGateAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(gateClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(gateClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayTeleportAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(teleportClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(teleportClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    /// <summary>
    /// Cog value 0 plays bronze, 1 silver and 2 gold. Any other value plays nothing on either
    /// source.
    /// </summary>
    public void PlayCollectibleAudio(int pCogValue)
    {
        if (AudioSource == null)
            return;

        switch (pCogValue)
        {
            case 0:
                AudioSource.PlayOneShot(bronzeCogClip, AudioManagerRefresh.SFXVolume);
                break;
            case 1:
                AudioSource.PlayOneShot(silverCogClip, AudioManagerRefresh.SFXVolume);
                break;
            case 2:
                AudioSource.PlayOneShot(goldCogClip, AudioManagerRefresh.SFXVolume);
                break;
            default:
                break;
        }

        if (gamepadAudioSource != null)
        {
            switch (pCogValue)
            {
                case 0:
                    gamepadAudioSource.PlayOneShot(bronzeCogClip, AudioManagerRefresh.GamePadSFXVolume);
                    break;
                case 1:
                    gamepadAudioSource.PlayOneShot(silverCogClip, AudioManagerRefresh.GamePadSFXVolume);
                    break;
                case 2:
                    gamepadAudioSource.PlayOneShot(goldCogClip, AudioManagerRefresh.GamePadSFXVolume);
                    break;
                default:
                    break;
            }
        }
    }

    public void PlayCheckpointAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(checkpointClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(checkpointClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayFinishAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(finishClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(finishClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayDeathAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(deathClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(deathClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayRotateAudio()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(rotateClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(rotateClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayRare()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(rareClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(rareClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayCountDown()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(countdownClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(countdownClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayKeyUnlocked()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(keyunlockedClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(keyunlockedClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    public void PlayChrono()
    {
        if (AudioSource == null)
            return;

        AudioSource.PlayOneShot(chronoClip, AudioManagerRefresh.SFXVolume);

        if (gamepadAudioSource != null)
        {
            gamepadAudioSource.PlayOneShot(chronoClip, AudioManagerRefresh.GamePadSFXVolume);
        }
    }

    /// <summary>
    /// Plays the gate particle effect for the colour and counts the pass in that colour's counter.
    /// White, or any other value, does nothing.
    /// </summary>
    public void TriggerGateEffect(Globals.Colour pGateColour)
    {
        switch (pGateColour)
        {
            case Globals.Colour.GREEN:
                greenGateEffect.Play();
                GreenCount++;
                break;
            case Globals.Colour.RED:
                redGateEffect.Play();
                RedCount++;
                break;
            case Globals.Colour.BLUE:
                blueGateEffect.Play();
                BlueCount++;
                break;
            case Globals.Colour.YELLOW:
                yellowGateEffect.Play();
                YellowCount++;
                break;
        }
    }
}
