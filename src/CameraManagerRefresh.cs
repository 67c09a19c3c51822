/*
 * Drives the game camera each physics step. FixedUpdate calls MoveCamera, which acts on
 * cameraMode: it scrolls along the player's travel direction, eases onto the player, or turns
 * toward a target angle. It then keeps the camera on the player across the travel axis.
 * TriggerRotate starts a turn that returns to NORMAL when done. The helper flag then speeds
 * scrolling until the camera passes the player, and FindTarget2 then places the game manager's
 * clamp object just ahead. In FOLLOW mode FindTarget releases the player once the camera is close
 * and the delay has run out. All motion is mirrored when Globals.WorldHorizontalDirection is not
 * RIGHT.
 */
using System;
using UnityEngine;

public class CameraManagerRefresh : MonoBehaviour
{
    /// <summary>
    /// EDITITING and DEATHPOSE have no case in MoveCamera's switch, so in those modes the camera
    /// gets no mode-specific movement, and DEATHPOSE also skips MoveVertical.
    /// </summary>
    public enum CameraMode { NORMAL, FOLLOW, STATIONARY, EDITITING, ROTATING, REVERSE, FINISH, DEATHPOSE}
    public CameraMode cameraMode;
    public CameraMode cameraModeFix;
    public CameraMode CurrentCameraMode {
        get {
            return cameraMode;
        }
        set {
            cameraMode = value;
        }
    }

    /// <summary>
    /// Distance in world units at or below which FindTarget counts the camera as on the player and
    /// may release them.
    /// </summary>
    private const float MAX_DISTANCE = 0.3f;
    /// <summary>
    /// Lerp fraction per call, so 0.05 closes 5% of the remaining gap each step, e.g. a gap of 2
    /// units shrinks to 1.9.
    /// </summary>
    private const float FIND_PLAYER_SPEED = 0.05f;
    /// <summary>
    /// Degrees per second, scaled by Time.fixedDeltaTime; with a 0.02 s step that is 1.8 degrees
    /// per step, so a 90 degree turn takes 50 steps.
    /// </summary>
    private const float ROTATE_SPEED = 90f;
    private const float DELAY = 2f;

    /// <summary>
    /// True while a ROTATING turn has not reached its target; FindTarget2 does nothing while it is
    /// set.
    /// </summary>
    private bool rotateing = false;
    public bool isreversing = false;
    private Camera localCamera;

    public Camera LocalCamera
    {
        get { return localCamera; }
    }

    private float movementSpeedX;
    private float movementSpeedY;

    private Transform transf; //Transform.

    /// <summary>
    /// Target z angle in whole degrees; TriggerRotate keeps it strictly between -360 and 360, and
    /// it may be negative.
    /// </summary>
    public int rotateTarget = 0;
    /// <summary>
    /// 0.6 while rotating and 1 in every other handled mode; only this class sets it.
    /// </summary>
    public float RotateSpeed { get; private set; }
    /// <summary>
    /// Timer passed by reference to Utilities.Wait against player.CamDelay; FindTarget zeroes it
    /// once the wait reports done.
    /// </summary>
    public float delayTimeNow = 0f;

    /// <summary>
    /// Armed when the delay finishes and cleared by ReleasePlayer, so each finished delay frees the
    /// player at most once.
    /// </summary>
    private bool canRelease = false;
	private bool campaused = false;

    public Vector3 targetPosition;

    public GameManagerRefresh gamemanager;
    public Player player;

    /// <summary>
    /// Last mode stored by SaveState; that path never stores STATIONARY.
    /// </summary>
    private CameraMode saveState;
    public WiiULevelQuadOptimiser wiiuOptimiser;

    /// <summary>
    /// Set during a rotation; while set, MoveHorizontal scrolls 1.5 times faster and FindTarget2
    /// watches for the camera to pass the player.
    /// </summary>
    public bool helper = false;

    public bool wasPaused = false;
    /// <summary>
    /// Copy of rotateTarget from SaveRotateTarget; LoadRotateTarget restores it, and so does
    /// ReleasePlayer for a dead player. ResetCameraPosition zeroes it.
    /// </summary>
    private int saveRotateTarget = 0;

    void Start()
    {
        ResetCamera();
    }

    /// <summary>
    /// Needs player assigned, because it reads horizontalSpeed; e.g. a horizontalSpeed of 100 gives
    /// movementSpeedX = 100 * 0.018 = 1.8 units per second.
    /// </summary>
    public void ResetCamera()
    {
        localCamera = GetComponent<Camera>();
        cameraMode = CameraMode.NORMAL;

        //moves the camera by player speed
        float camHeight = 2f * localCamera.orthographicSize;
        float camWidth = camHeight * localCamera.aspect;
        float difference = camWidth * 0.003f * (int)Globals.WorldHorizontalDirection;
        RotateSpeed = 1f;
        movementSpeedX = player.horizontalSpeed * 0.018f;
    }

    /// <summary>
    /// When the game is not running but not paused, only Finish runs, and it moves the camera only
    /// in FINISH mode, with a slower 0.03 lerp.
    /// </summary>
    void FixedUpdate()
    {
        if (gamemanager.IsGameRunning && !gamemanager.isGamePaused && player != null)
        {
            MoveCamera();
        }
        else if (!gamemanager.isGamePaused && player != null)
        {
            Finish(player.transform.position, 0.03f);
        }
    }

    /// <summary>
    /// Call after the player's horizontalSpeed changes; otherwise movementSpeedX keeps the value
    /// computed in ResetCamera.
    /// </summary>
    public void SetSpeed() {
        movementSpeedX = player.horizontalSpeed * 0.018f;
    }

    /// <summary>
    /// Each step runs three parts in order: the mode's own movement, then FindTarget2, then
    /// cross-axis tracking in MoveVertical unless the mode is DEATHPOSE.
    /// </summary>
    public void MoveCamera()
    {
        if (player == null || gamemanager == null || !gamemanager.IsGameRunning)
        {
            return;
        }

        switch (cameraMode)
        {
            case CameraMode.NORMAL:
                if (!gamemanager.IsGameRunning)
                {
                    break;
                }

                // NORMAL is the only mode that scrolls along the travel axis; it also gives
                // MoveVertical the full movementSpeedX.
                RotateSpeed = 1f;

                movementSpeedY = movementSpeedX;

                MoveHorizontal();
                break;

            case CameraMode.FOLLOW:
                // FOLLOW does not scroll; the camera eases toward the player, and FindTarget may
                // hand control back to them.
                movementSpeedY = movementSpeedX * 0.5f;

                FindTarget(player.gameObject.transform.position, FIND_PLAYER_SPEED);

                RotateSpeed = 1f;
                break;

            case CameraMode.REVERSE:
                // REVERSE, like STATIONARY below, has no travel-axis movement, so only
                // MoveVertical moves the camera.
                movementSpeedY = movementSpeedX * 0.5f;

                RotateSpeed = 1f;
                break;

            case CameraMode.ROTATING:

                RotateSpeed = 0.6f;

                // eulerAngles.z always reads from 0 to 360, so a negative target such as -90 is
                // matched by 360 + -90 = 270. Convert.ToInt32 rounds to the nearest whole number,
                // so a reading of 269.6 counts as 270.
                if (Convert.ToInt32(localCamera.transform.localEulerAngles.z) != rotateTarget
                    && 360 + rotateTarget != Convert.ToInt32(localCamera.transform.localEulerAngles.z))
                {
                    rotateing = true;
                    helper = true;

                    // MoveTowardsAngle takes the shorter way round and stops exactly on the target
                    // instead of overshooting.
                    float newRotation = Mathf.MoveTowardsAngle(localCamera.transform.eulerAngles.z, rotateTarget, ROTATE_SPEED * Time.fixedDeltaTime);

                    localCamera.transform.eulerAngles = new Vector3(0f, 0f, newRotation);
                }
                else
                {
                    rotateing = false;
                    cameraMode = CameraMode.NORMAL;

                }

                // Copied on every ROTATING step, including the one that ends the turn, so the
                // player always ends aligned with the camera.
                player.transform.localRotation = localCamera.transform.localRotation;
                break;

            case CameraMode.FINISH:

                Finish(player.gameObject.transform.position, FIND_PLAYER_SPEED);
                RotateSpeed = 1f;
                break;

            case CameraMode.STATIONARY:
                movementSpeedY = movementSpeedX * 0.5f;
                RotateSpeed = 1f;
                break;
        }

        // Runs in every mode, but returns at once unless helper is set and no turn is in progress.
        FindTarget2(player.gameObject.transform.position, FIND_PLAYER_SPEED);

        if (CurrentCameraMode == CameraMode.DEATHPOSE)
        {
            return;
        }

        MoveVertical();
    }

    /// <summary>
    /// Skipping STATIONARY lets a later CheckState bring back the mode that was active before the
    /// camera stopped.
    /// </summary>
    public void SaveState()
    {
        if (CurrentCameraMode == CameraMode.STATIONARY)
        {
            return;
        }

        saveState = CurrentCameraMode;
    }

    /// <summary>
    /// Restores the mode from SaveState; a restored STATIONARY while wasPaused is set becomes
    /// NORMAL, and wasPaused is cleared.
    /// </summary>
    public void CheckState()
    {
        CurrentCameraMode = saveState;

        if (wasPaused && CurrentCameraMode == CameraMode.STATIONARY)
        {
            CurrentCameraMode = CameraMode.NORMAL;
            wasPaused = false;
        }
    }
    /// <summary>
    /// Each step moves the camera by (movementSpeedX + BoostSpeed * 0.018) * step * difference;
    /// e.g. speed 1.8, no boost and a 0.02 s step give 0.036 units, or 0.054 with helper.
    /// </summary>
    void MoveHorizontal()
    {
        float difference = 1;

        if (helper)
        {
            difference = 1.5f;
        }

        // When reached through FixedUpdate, Unity's Time.deltaTime returns the fixed step, so this
        // branch and the mirrored one use the same step length.
        float deltaTime = Time.deltaTime;

        // In a RIGHT world the camera moves the way the player faces; otherwise every sign flips,
        // so RIGHT moves toward -x and UP moves toward -y.
        if (Globals.WorldHorizontalDirection == Globals.HorizontalDirection.RIGHT)
        {
            if (player != null)
            {
                switch (player.WorldDirection)
                {
                    case Globals.WorldDirection.RIGHT:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x + (movementSpeedX + player.BoostSpeed * 0.018f) * deltaTime * difference,
                                                                     localCamera.transform.position.y,
                                                                     localCamera.transform.position.z);
                        break;

                    case Globals.WorldDirection.LEFT:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x - (movementSpeedX + player.BoostSpeed * 0.018f) * deltaTime * difference,
                                                                     localCamera.transform.position.y,
                                                                     localCamera.transform.position.z);
                        break;

                    case Globals.WorldDirection.UP:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x,
                                                                     localCamera.transform.position.y + (movementSpeedX + player.BoostSpeed * 0.018f) * deltaTime * difference,
                                                                     localCamera.transform.position.z);
                        break;

                    case Globals.WorldDirection.DOWN:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x,
                                                                     localCamera.transform.position.y - (movementSpeedX + player.BoostSpeed * 0.018f) * deltaTime * difference,
                                                                     localCamera.transform.position.z);
                        break;
                }
            }
        }
        else
        {
            if (player != null)
            {
                switch (player.WorldDirection)
                {
                    case Globals.WorldDirection.RIGHT:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x - (movementSpeedX + player.BoostSpeed * 0.018f) * Time.fixedDeltaTime * difference,
                                                                     localCamera.transform.position.y,
                                                                     localCamera.transform.position.z);
                        break;

                    case Globals.WorldDirection.LEFT:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x + (movementSpeedX + player.BoostSpeed * 0.018f) * Time.fixedDeltaTime * difference,
                                                                     localCamera.transform.position.y,
                                                                     localCamera.transform.position.z);
                        break;

                    case Globals.WorldDirection.UP:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x,
                                                                     localCamera.transform.position.y - (movementSpeedX + player.BoostSpeed * 0.018f) * Time.fixedDeltaTime * difference,
                                                                     localCamera.transform.position.z);
                        break;

                    case Globals.WorldDirection.DOWN:
                        localCamera.transform.position = new Vector3(localCamera.transform.position.x,
                                                                     localCamera.transform.position.y + (movementSpeedX + player.BoostSpeed * 0.018f) * Time.fixedDeltaTime * difference,
                                                                     localCamera.transform.position.z);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Follows the player on the axis across travel: y when moving RIGHT or LEFT, x when moving UP
    /// or DOWN.
    /// </summary>
    void MoveVertical()
    {
        if (!gamemanager.IsGameRunning)
        {
            return;
        }

        // Velocity resets to 0 on every call, so SmoothDamp carries no momentum between steps.
        float time = 0f;

        // This value is SmoothDamp's smooth time, so a faster movementSpeedY gives a looser
        // follow, and the halved speed in the non-NORMAL modes follows more tightly.
        float delta = movementSpeedY * Time.fixedDeltaTime * 1f;
        float newPos = 0f;

        switch (player.WorldDirection)
        {
            case Globals.WorldDirection.RIGHT:
                time = 0f;
                newPos = Mathf.SmoothDamp(localCamera.transform.position.y,
                                          player.transform.position.y, ref time, delta);
                localCamera.transform.position = new Vector3(localCamera.transform.position.x, newPos, 
                                                             localCamera.transform.position.z);
                break;

            case Globals.WorldDirection.LEFT:
                time = 0f;
                newPos = Mathf.SmoothDamp(localCamera.transform.position.y,
                                          player.transform.position.y, ref time, delta);
                localCamera.transform.position = new Vector3(localCamera.transform.position.x, newPos,
                                                             localCamera.transform.position.z);
                break;

            case Globals.WorldDirection.UP:
                time = 0f;
                newPos = Mathf.SmoothDamp(localCamera.transform.position.x,
                                          player.transform.position.x, ref time, delta);
                localCamera.transform.position = new Vector3(newPos, localCamera.transform.position.y,
                                                             localCamera.transform.position.z);
                break;

            case Globals.WorldDirection.DOWN:
                time = 0f;
                newPos = Mathf.SmoothDamp(localCamera.transform.position.x,
                                          player.transform.position.x, ref time, delta);
                localCamera.transform.position = new Vector3(newPos, localCamera.transform.position.y,
                                                             localCamera.transform.position.z);
                break;
        }
    }

    /// <summary>
    /// Runs only from the FOLLOW case; it finishes the release delay, moves the camera toward a
    /// point slightly offset from the player, and releases the player when close enough.
    /// </summary>
    public void FindTarget(Vector3 position, float pTargetSpeed)
    {
        // When the wait reports done, the timer resets, release is armed, and any positive
        // CamDelay is cleared so the next wait has no delay.
        if (Utilities.Wait(ref delayTimeNow, player.CamDelay))
        {
            delayTimeNow = 0;
            canRelease = true;
            if (player.CamDelay > 0)
            {
                player.CamDelay = 0;
            }
        }

        // Stays 0 outside FOLLOW, so there only the timer conditions decide the release.
        float difference = 0;

        if (cameraMode == CameraMode.FOLLOW)
        {
            float camHeight = 2f * localCamera.orthographicSize;
            float camWidth = camHeight * localCamera.aspect;
            // Small lead offset sized to the view: orthographicSize 5 and aspect 16/9 give a width
            // of about 17.78 and an offset of about 0.053 times the integer value of
            // WorldHorizontalDirection.
            float difference2 = camWidth * 0.003f * (int)Globals.WorldHorizontalDirection;

            float newPos = 0;
            switch (player.WorldDirection)
            {
                case Globals.WorldDirection.RIGHT:
                    newPos = Mathf.Lerp(localCamera.transform.localPosition.x,
                                        position.x - difference2, pTargetSpeed);
                    localCamera.transform.localPosition = new Vector3(newPos,
                                                                      localCamera.transform.localPosition.y,
                                                                      localCamera.transform.localPosition.z);
                    difference = Mathf.Abs((position.x - difference2) - localCamera.transform.position.x);
                    break;

                case Globals.WorldDirection.LEFT:
                    newPos = Mathf.Lerp(localCamera.transform.position.x, 
                                        position.x + difference2, pTargetSpeed);
                    localCamera.transform.position = new Vector3(newPos, localCamera.transform.position.y, 
                                                                 localCamera.transform.position.z);
                    difference = Mathf.Abs((position.x + difference2) - localCamera.transform.position.x);
                    break;
                // UP and DOWN share one case that lerps y toward position.y + difference2.
                case Globals.WorldDirection.DOWN:
                case Globals.WorldDirection.UP:
                    float newPos2 = Mathf.Lerp(localCamera.transform.position.y,
                                               position.y + difference2, pTargetSpeed);
                    localCamera.transform.position = new Vector3(localCamera.transform.position.x, newPos2,
                                                                 localCamera.transform.position.z);
                    difference = Mathf.Abs((position.y + difference2) - localCamera.transform.position.y);
                    break;
            }
        }

        // All four conditions must hold at once; if the camera is still farther than 0.3 away,
        // canRelease stays armed and the release happens on a later step.
        if (difference <= MAX_DISTANCE && gamemanager.IsGameRunning && canRelease && delayTimeNow <= 0)
        {
            ReleasePlayer();
        }
    }

    /// <summary>
    /// Acts only in FINISH mode; it lerps the camera straight onto the player on the travel axis,
    /// because difference stays 0.
    /// </summary>
    public void Finish(Vector3 position, float pTargetSpeed)
    {
        if (cameraMode == CameraMode.FINISH)
        {
            float difference = 0;
            float newPos = 0f;

            switch (player.WorldDirection)
            {
                case Globals.WorldDirection.RIGHT:
                    newPos = Mathf.Lerp(localCamera.transform.localPosition.x, position.x - difference, pTargetSpeed);
                    localCamera.transform.localPosition = new Vector3(newPos, 
                                                                      localCamera.transform.localPosition.y,
                                                                      localCamera.transform.localPosition.z);
                    break;

                case Globals.WorldDirection.LEFT:
                    newPos = Mathf.Lerp(localCamera.transform.position.x, position.x + difference, pTargetSpeed);
                    localCamera.transform.position = new Vector3(newPos, localCamera.transform.position.y,
                                                                 localCamera.transform.position.z);
                    break;
                case Globals.WorldDirection.DOWN:
                case Globals.WorldDirection.UP:
                    float newPos2 = Mathf.Lerp(localCamera.transform.position.y, position.y + difference, pTargetSpeed);
                    localCamera.transform.position = new Vector3(localCamera.transform.position.x, newPos2,
                                                                 localCamera.transform.position.z);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs after a rotation: once the camera passes the player along the scroll direction, it
    /// clears helper and shows the clamp 0.48 units ahead of the camera.
    /// </summary>
    public void FindTarget2(Vector3 position, float pTargetSpeed)
    {
        if (!helper || rotateing)
        {
            return;
        }

        switch (player.WorldDirection)
        {
            case Globals.WorldDirection.RIGHT:
                // In a RIGHT world, passing means camera x greater than player x; the mirrored
                // world reverses both the comparison and the sign of the clamp offset.
                if (Globals.WorldHorizontalDirection == Globals.HorizontalDirection.RIGHT)
                {
					if(localCamera.transform.position.x > player.transform.position.x)
					{
                    	helper = false;
                    	
						gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x + 0.48f 
                                                                       , localCamera.transform.position.y 
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                else
                {
					if(localCamera.transform.position.x < player.transform.position.x)
					{
                    	helper = false;
                    	
						gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x - 0.48f 
                                                                       , localCamera.transform.position.y 
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }

                break;

            case Globals.WorldDirection.LEFT:
                if (Globals.WorldHorizontalDirection == Globals.HorizontalDirection.RIGHT)
                {
					if(localCamera.transform.position.x < player.transform.position.x)
					{
                    	helper = false;
                    	
						gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x - 0.48f
                                                                       , localCamera.transform.position.y 
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                else
                {
					if(localCamera.transform.position.x > player.transform.position.x)
					{
                    	helper = false;
                    	
						gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x + 0.48f
                                                                       , localCamera.transform.position.y 
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                break;

            case Globals.WorldDirection.UP:
                if (Globals.WorldHorizontalDirection == Globals.HorizontalDirection.RIGHT)
                {
					if(localCamera.transform.position.y > player.transform.position.y)
					{
                    	helper = false;
						
                    	gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x 
                                                                       , localCamera.transform.position.y + 0.48f
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                else
                {
					if(localCamera.transform.position.y < player.transform.position.y)
					{
						helper = false;
						
                    	gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x 
                                                                       , localCamera.transform.position.y - 0.48f
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                break;

            case Globals.WorldDirection.DOWN:
                if (Globals.WorldHorizontalDirection == Globals.HorizontalDirection.RIGHT)
                {
					if(localCamera.transform.position.y < player.transform.position.y)
					{
                    	helper = false;
                    	
						gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x 
                                                                       , localCamera.transform.position.y - 0.48f
                                                                       , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                else
                {
					if(localCamera.transform.position.y > player.transform.position.y)
					{
                    	helper = false;
                    	
						gamemanager.clamp.transform.position = new Vector3(localCamera.transform.position.x 
                                                                       , localCamera.transform.position.y + 0.48f
                                                                        , localCamera.transform.position.z);
                    	gamemanager.clamp.SetActive(true);
					}
                }
                break;
        }
    }

    //resets the rotation to fit level with load
    public void ResetRotation(float pRotation)
    {
        localCamera.transform.eulerAngles = new Vector3(localCamera.transform.eulerAngles.x,
                                                        localCamera.transform.eulerAngles.y, pRotation);

        rotateTarget = 0;
    }

    /// <summary>
    /// Hands control back to the player and returns the camera to NORMAL scrolling.
    /// </summary>
    void ReleasePlayer()
    {
        if (player == null)
        {
            return;
        }

        // A dead player's turn is undone by restoring the angle kept by SaveRotateTarget.
        if (!player.IsAlive)
        {
            rotateTarget = saveRotateTarget;
        }

        player.MovementFree = false;
        player.ResetOnRelease();
        player.IsAlive = true;
        player.CanMove = true;

        cameraMode = CameraMode.NORMAL;

        canRelease = false;

        // Optional reference; when it is not assigned, no renderer reset happens.
        if (wiiuOptimiser != null)
        {
            wiiuOptimiser.ResetRenderers();
        }
    }

    /// <summary>
    /// Puts the camera at x = -difference, y = 0 and a fixed z of -10, leaving rotation untouched.
    /// </summary>
    public void ResetCameraLayer()
    {
        float camHeight = 2f * localCamera.orthographicSize;
        float camWidth = camHeight * localCamera.aspect;
        float difference = camWidth * 0.003f * (int)Globals.WorldHorizontalDirection;

        localCamera.transform.position = new Vector3(-difference, 0, -10f);
    }

    /// <summary>
    /// Puts the camera at the start offset with no z rotation, clears both rotate targets and
    /// places the clamp ahead of the camera.
    /// </summary>
    public void ResetCameraPosition()
    {
        float camHeight = 2f * localCamera.orthographicSize;
        float camWidth = camHeight * localCamera.aspect;
        float difference = camWidth * 0.003f * (int)Globals.WorldHorizontalDirection;

        //set position
        localCamera.transform.position = new Vector3(-difference, 0, localCamera.transform.position.z);

        //set rotation
        localCamera.transform.eulerAngles = new Vector3(localCamera.transform.eulerAngles.x,
                                                        localCamera.transform.eulerAngles.y, 
                                                        0);

        rotateTarget = 0;
        saveRotateTarget = 0;

        // The clamp goes 0.48 units ahead in the player's direction; unlike FindTarget2, this
        // ignores WorldHorizontalDirection.
        switch (player.WorldDirection)
        {
            case Globals.WorldDirection.RIGHT:
                gamemanager.clamp.transform.position = new Vector3(LocalCamera.transform.position.x + 0.48f, LocalCamera.transform.position.y,
                                                                   LocalCamera.transform.position.z);
                break;
            case Globals.WorldDirection.LEFT:
                gamemanager.clamp.transform.position = new Vector3(LocalCamera.transform.position.x - 0.48f, LocalCamera.transform.position.y,
                                                                   LocalCamera.transform.position.z);
                break;
            case Globals.WorldDirection.UP:
                gamemanager.clamp.transform.position = new Vector3(LocalCamera.transform.position.x, LocalCamera.transform.position.y + 0.48f,
                                                                   LocalCamera.transform.position.z);
                break;
            case Globals.WorldDirection.DOWN:
                gamemanager.clamp.transform.position = new Vector3(LocalCamera.transform.position.x, LocalCamera.transform.position.y - 0.48f,
                                                                   LocalCamera.transform.position.z);
                break;
        }
    }

    /// <summary>
    /// Puts x and y at the origin, keeping z; rotation and rotate targets are unchanged.
    /// </summary>
    public void DotDashReset()
    {
        localCamera.transform.position = new Vector3(0, 0, localCamera.transform.position.z);
    }

    /// <summary>
    /// Adds to the current target; e.g. 270 + 90 = 360 wraps to 0, and -270 - 90 = -360 also
    /// becomes 0, both the same angle on screen.
    /// </summary>
    public void TriggerRotate(int pTargetRotate)
    {
        cameraMode = CameraMode.ROTATING;
        rotateTarget += pTargetRotate;
        if (rotateTarget >= 360)
        {
            rotateTarget = 0;
        }
        else if (rotateTarget <= -360)
        {
            rotateTarget = 0;
        }
    }

    /// <summary>
    /// Pairs with LoadRotateTarget and with ReleasePlayer's restore for a dead player.
    /// </summary>
    public void SaveRotateTarget()
    {
        saveRotateTarget = rotateTarget;
    }

    internal void LoadRotateTarget()
    {
        rotateTarget = saveRotateTarget;
    }
}
