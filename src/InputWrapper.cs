/*
 * Reads one chosen Wii U controller (the GamePad, or a Pro or Classic Controller on remote
 * channels 0 to 3) and turns its state into polled properties, C# events and UI EventSystem
 * navigation. Until a controller is chosen, every poll goes through WiiUSetController, which picks
 * whichever device has A held. WiiUControllerDisconnect is the shared entry point: it refreshes
 * the cached state for the chosen channel. Through WiiUCheckControllerDisconnect it also drops the
 * channel after errors or long busy periods, so the next poll looks for a controller again. Each
 * frame Update runs direction handling before button handling, and both act on edges latched in
 * fields rather than on raw held state.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.WiiU;
using UnityEngine.UI;

/// <summary>
/// Kept as a single instance that survives scene loads; see Awake.
/// </summary>
public class InputWrapper : MonoBehaviour
{
	#region Attributes

	/// <summary>
	/// Opposite directions share a magnitude with opposite signs, and 0 in previosDirectionValue
	/// means no direction is pending, so none of these may be 0.
	/// </summary>
	private const int LEFT = -1;
	private const int RIGHT = 1;
	private const int UP = 2;
	private const int DOWN = -2;

	/// <summary>
	/// Set by Awake to the first instance; later instances destroy their own GameObject.
	/// </summary>
	private static InputWrapper mInstance;
	/// <summary>
	/// Name of the button whose event has fired and is still held. ButtonPresses fires nothing
	/// while it is set and clears it once every button is up, so a held button raises one event.
	/// </summary>
	private string previosButtonName = string.Empty;
	private string previosDirectionName = string.Empty;
	private float previousButtonValue = -1;
	/// <summary>
	/// Direction waiting to be reported, one of the constants above or 0. DirectionPresses sets it
	/// while a direction is held and fires the matching event once all directions are released.
	/// </summary>
	private float previosDirectionValue = 0;
	
	/// <summary>
	/// Subscribers are called with this instance as sender and null event arguments.
	/// </summary>
	public EventHandler OnRightPressed;
	public EventHandler OnButtonRightPressedUp;
	public EventHandler OnLeftPressed;
	public EventHandler OnButtonLeftPressedUp;
	public EventHandler OnUpPressed;
	public EventHandler OnButtonUpPressedUp;
	public EventHandler OnDownPressed;
	public EventHandler OnButtonDownPressedUp;

	public EventHandler OnButtonAPressed;
	public EventHandler OnButtonAPressedUp;
	public EventHandler OnButtonBPressed;
	public EventHandler OnButtonBPressedUp;
	public EventHandler OnButtonXPressed;
	public EventHandler OnButtonXPressedUp;
	public EventHandler OnButtonYPressed;
	public EventHandler OnButtonYPressedUp;

	public EventHandler OnButtonStartPressed;
	public EventHandler OnButtonStartPressedUp;
	public EventHandler OnButtonSelectPressed;

	/// <summary>
	/// Found with FindObjectOfType the first time a press needs it, then reused.
	/// </summary>
	private EventSystem eventSystem;

	// Wiimote stuff
	private int wiiUControllerChannel = -1; // 0 = Player 1, 1 = Player 2, 2 = Player 3, 3 = Player 4, 4 = gamepad 
	/// <summary>
	/// Indexed by channel 0 to 3. WiiUControllerDisconnect refreshes either the Pro entry or the
	/// Classic entry for the chosen channel, depending on classic.
	/// </summary>
	private ProControllerState[] wiiUProControllerStates = new ProControllerState[4];
	private ClassicState[] wiiUClassicControllerStates = new ClassicState[4];
	/// <summary>
	/// GamePad snapshot, refreshed while channel 4 is chosen and while WiiUSetController looks for
	/// a controller.
	/// </summary>
	private GamePadState wiiUGamePadState;
	/// <summary>
	/// True when the chosen channel 0 to 3 is a Classic Controller; set by WiiUSetController when
	/// it picks a remote.
	/// </summary>
	private bool classic;
	/// <summary>
	/// Stick magnitude below which the direction getters read zero. DirectionPresses uses the much
	/// larger menu threshold instead, so a stick at 0.3 makes RightPressed true but triggers no
	/// menu move.
	/// </summary>
	private float WiiUDeadzone = 0.005f;
	private float WiiUDeadzoneMenu = 0.5f;

	/// <summary>
	/// Counts polls, not frames, that found the chosen remote CONNECT_BUSY in a row;
	/// WiiUControllerDisconnect can run several times per frame.
	/// </summary>
	private int wiiUBusyCount = 0;
	/// <summary>
	/// Real time of the first busy poll in the current run; a run longer than wiiUMaxBusyTime
	/// seconds is treated as a disconnect.
	/// </summary>
	private float wiiUFirstBusyTime = -1f;
	private float wiiUMaxBusyTime = 5f;
	/// <summary>
	/// Real time when the last busy run ended. ButtonPresses ignores new presses for
	/// wiiUMinTimeSinceBusy seconds after it: with a value of 12.0, a press at 12.15 is held back
	/// and one at 12.25 is handled.
	/// </summary>
	private float wiiULastBustTime = -1f;
	private float wiiUMinTimeSinceBusy = 0.2f;

	/// <summary>
	/// Same pattern for a classic channel whose probed or reported device type stops being CLASSIC:
	/// after more than wiiUMaxClassicDiscoTime seconds of mismatch the channel is dropped.
	/// </summary>
	private int wiiUClassicDiscoCount = 0;
	private float wiiUFirstClassicDiscoTime = -1f;
	private float wiiUMaxClassicDiscoTime = 5f;

	#endregion
	
	#region Getters

	/// <summary>
	/// Null until an instance has run Awake.
	/// </summary>
	public static InputWrapper Instance { get { return mInstance; } }
	/// <summary>
	/// Refreshes the controller state, then returns true when the left stick x is positive after
	/// the small deadzone. A stick x of 0.003 is zeroed and reads false; 0.01 reads true.
	/// </summary>
	public bool RightPressed
	{
		get
		{
			float x = 0;
			
			// With no channel chosen, WiiUControllerDisconnect runs controller selection and
			// returns false. If nothing was picked, both channel checks below fail and x stays 0.
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						x = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.x;
					else
						x = wiiUProControllerStates[wiiUControllerChannel].leftStick.x;
				}
				else if (wiiUControllerChannel == 4)
				{
					x = wiiUGamePadState.lStick.x;
				}

			}
			
			if (Mathf.Abs (x) < WiiUDeadzone) x = 0;
			
			if (x > 0)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// Mirror of RightPressed, true for negative x beyond the deadzone.
	/// </summary>
	public bool LeftPressed
	{
		get
		{
			float x = 0;
			
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						x = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.x;
					else
						x = wiiUProControllerStates[wiiUControllerChannel].leftStick.x;
				}
				else if (wiiUControllerChannel == 4)
				{
					x = wiiUGamePadState.lStick.x;
				}
			}
			
			
			if (Mathf.Abs (x) < WiiUDeadzone) x = 0;
			
			if (x < 0)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// Same test on the left stick y, true when y is positive beyond the deadzone.
	/// </summary>
	public bool UpPressed
	{
		get
		{
			float y = 0;
			
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						y = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.y;
					else
						y = wiiUProControllerStates[wiiUControllerChannel].leftStick.y;
				}
				else if (wiiUControllerChannel == 4)
				{
					y = wiiUGamePadState.lStick.y;
				}
			}
			
			
			if (Mathf.Abs (y) < WiiUDeadzone) y = 0;
			
			if (y > 0)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// Same test on the left stick y, true when y is negative beyond the deadzone.
	/// </summary>
	public bool DownPressed
	{
		get
		{
			float y = 0;
			
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						y = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.y;
					else
						y = wiiUProControllerStates[wiiUControllerChannel].leftStick.y;
				}
				else if (wiiUControllerChannel == 4)
				{
					y = wiiUGamePadState.lStick.y;
				}
			}
			
			
			if (Mathf.Abs (y) < WiiUDeadzone) y = 0;
			
			if (y < 0)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// Held state of A on the chosen controller, read after refreshing it; false when disconnected
	/// or when no controller is chosen. The B, X and Y getters below follow the same pattern.
	/// </summary>
	public bool ButtonAPressed
	{
		get
		{
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						return wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.A);
					else
						return wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.A);
				}
				else if (wiiUControllerChannel == 4)
				{
					return wiiUGamePadState.IsPressed(GamePadButton.A);
				}
			}
			
			return false;
		}
	}

	public bool ButtonBPressed
	{
		get
		{
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						return wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.B);
					else
						return wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.B);
				}
				else if (wiiUControllerChannel == 4)
				{
					return wiiUGamePadState.IsPressed(GamePadButton.B);
				}
			}
			
			return false;
		}
	}

	public bool ButtonXPressed
	{
		get
		{
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						return wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.X);
					else
						return wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.X);
				}
				else if (wiiUControllerChannel == 4)
				{
					return wiiUGamePadState.IsPressed(GamePadButton.X);
				}
			}
			
			return false;
		}
	}

	public bool ButtonYPressed
	{
		get
		{
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						return wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Y);
					else
						return wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Y);
				}
				else if (wiiUControllerChannel == 4)
				{
					return wiiUGamePadState.IsPressed(GamePadButton.Y);
				}
			}
			
			return false;
		}
	}

	/// <summary>
	/// Start maps to Plus on Pro and Classic Controllers.
	/// </summary>
	public bool ButtonStartPressed
	{
		get
		{
			if (!WiiUControllerDisconnect())
			{
				if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
				{
					if (classic)
						return wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Plus);
					else
						return wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Plus);
				}
				else if (wiiUControllerChannel == 4)
				{
					return wiiUGamePadState.IsPressed(GamePadButton.Start);
				}
			}
			
			return false;
		}
	}
	#endregion
	
	#region Unity methods
	
	/// <summary>
	/// Keeps the first InputWrapper as the singleton and destroys the GameObject of any later one;
	/// the survivor is marked to persist across scene loads.
	/// </summary>
	void Awake()
	{
		if (mInstance != null && mInstance != this)
		{
			GameObject.Destroy(this.gameObject);
			
			return;
		} else
		{
			mInstance = this;
		}
		DontDestroyOnLoad(this.gameObject);
 	}
	
	// Update is called once per frame
	public void Update ()
	{
		// Direction handling runs before button handling, and each refreshes controller state
		// through WiiUControllerDisconnect.
		DirectionPresses();
		ButtonPresses();
	}
	
	#endregion
	
	#region Methods

	/// <summary>
	/// Fires at most one button event per press. The first held button in the order X, Y, B, A,
	/// Start, Select wins and is latched in previosButtonName until every button is released. It
	/// also drives the UI: A submits the selected Button and B sends a cancel event to the selected
	/// object.
	/// </summary>
	private void ButtonPresses()
	{
		bool buttonAPressed = false;
		bool buttonBPressed = false;
		bool buttonXPressed = false;
		bool buttonYPressed = false;
		bool buttonStartPressed = false;
		bool buttonSelectPressed = false;

		if (!WiiUControllerDisconnect())
		{
			// GamePad reads come from the snapshot WiiUControllerDisconnect just stored.
			if (wiiUControllerChannel == 4)
			{
				buttonAPressed = wiiUGamePadState.IsPressed(GamePadButton.A);
				buttonBPressed = wiiUGamePadState.IsPressed(GamePadButton.B);
				buttonXPressed = wiiUGamePadState.IsPressed(GamePadButton.X);
				buttonYPressed = wiiUGamePadState.IsPressed(GamePadButton.Y);
				buttonStartPressed = wiiUGamePadState.IsPressed(GamePadButton.Start);
				buttonSelectPressed = wiiUGamePadState.IsPressed(GamePadButton.Select);
			}
			else if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
			{
				// Probing the remote again here confirms the Classic Controller is present before
				// the Classic array is read.
				Remote remote = Remote.Access(wiiUControllerChannel);
				RemoteDevType remoteDeviceType = default(RemoteDevType);
				remote.Probe(ref remoteDeviceType);
				
				if (classic)
				{
					if (remote.state.err == RemoteError.NONE && remoteDeviceType == RemoteDevType.CLASSIC)
					{
						buttonAPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.A);
						buttonBPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.B);
						buttonXPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.X);
						buttonYPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Y);
						buttonStartPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Plus);
						buttonSelectPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Minus);
					}
					else
					{
						// If the probe reports an error or another device, the Pro array entry for
						// this channel is read instead.
						buttonAPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.A);
						buttonBPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.B);
						buttonXPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.X);
						buttonYPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Y);
						buttonStartPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Plus);
						buttonSelectPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Minus);
					}				
				}
				else
				{
					buttonAPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.A);
					buttonBPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.B);
					buttonXPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.X);
					buttonYPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Y);
					buttonStartPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Plus);
					buttonSelectPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Minus);
				}
			}
		}
			
		// A press is handled on its first frame; later frames with any button still held return at
		// the latch check below.
		if ( buttonAPressed || buttonBPressed || buttonXPressed || buttonYPressed || buttonStartPressed || buttonSelectPressed)
		{
			// Process button down
			if (previosButtonName == "buttonA" ||
			    previosButtonName == "buttonY" ||
			    previosButtonName == "buttonX" ||
			    previosButtonName == "buttonB" ||
			    previosButtonName == "buttonStart" ||
			    previosButtonName == "buttonSelect")
			{
				return;
			}

			// When the busy cooldown blocks a press, previosButtonName stays empty, so a button
			// still held after the cooldown fires then.
			if (wiiULastBustTime > -1f && Time.realtimeSinceStartup - wiiULastBustTime <= wiiUMinTimeSinceBusy)
			{
				Debug.Log ("InputWrapper: waiting for short period after controller exits being busy before processing new input");
				return;
			}

			// The chain picks one button per press even when several are held together.
			if (buttonXPressed)
			{
				previosButtonName = "buttonX";
				if (OnButtonXPressed != null)
				{
					OnButtonXPressed(this, null);
				}

				// During a tutorial, X and B are also forwarded to GameManagerRefresh as GamePad
				// buttons, whichever controller produced them.
				GameManagerRefresh gameManagerRefresh = GameManagerRefresh.Instance;
				if (gameManagerRefresh != null && gameManagerRefresh.isTutorial)
				{
					gameManagerRefresh.ForceButtonPress (GamePadButton.X);
				}
			} 
			else if (buttonYPressed)
			{
				previosButtonName = "buttonY";
				if (OnButtonYPressed != null)
				{
					OnButtonYPressed(this, null);
				}
			}
			else if (buttonBPressed)
			{
				previosButtonName = "buttonB";
				if (OnButtonBPressed != null)
				{
					OnButtonBPressed(this, null);
				}

				GameManagerRefresh gameManagerRefresh = GameManagerRefresh.Instance;
				if (gameManagerRefresh != null && gameManagerRefresh.isTutorial)
				{
					gameManagerRefresh.ForceButtonPress (GamePadButton.B);
				}
			}
			else if (buttonAPressed)
			{
				previosButtonName = "buttonA";
				if (OnButtonAPressed != null)
				{
					OnButtonAPressed(this, null);
				}

				// The popup manager is told about A whenever the current GameManagerRefresh
				// instance is a BaseSceneManager.
				BaseSceneManager bSceneManager = GameManagerRefresh.Instance as BaseSceneManager;
				if (bSceneManager != null)
				{
					bSceneManager.popupManager.ForceAButtonPressed();
				}
			}
			else if (buttonStartPressed)
			{
				previosButtonName = "buttonStart";
				if (OnButtonStartPressed != null)
				{
					OnButtonStartPressed(this, null);
				}
			}
			else if (buttonSelectPressed)
			{
				Debug.Log ("InputWrapper: buttonSelect pressed"); 
				previosButtonName = "buttonSelect";
				if (OnButtonSelectPressed != null)
				{
					OnButtonSelectPressed(this, null);
				}
			}

			if (eventSystem == null)
			{
				eventSystem = FindObjectOfType(typeof(EventSystem)) as EventSystem;
			}
			
			if (eventSystem != null && eventSystem.currentSelectedGameObject != null)
			{
				// These checks use the raw flags rather than the priority chain, so A held
				// together with X raises OnButtonXPressed and still submits the selected Button.
				if (buttonAPressed)
				{
					BaseEventData eventData = new BaseEventData(eventSystem);
					
					
					Button b = eventSystem.currentSelectedGameObject.GetComponent<Button>();
					
					if (b != null)
					{
						// Submit is called on the Button component directly, so only a Button on
						// the selected object reacts.
						b.OnSubmit(eventData);
					}
				} else if (buttonBPressed)
				{
					// Cancel goes through ExecuteEvents, so any ICancelHandler on the selected
					// object receives it.
					ExecuteEvents.Execute<ICancelHandler>(eventSystem.currentSelectedGameObject, new BaseEventData(eventSystem), ExecuteEvents.cancelHandler);
				}
			}
		}
		else
		{
			// Reached when no button is held; clearing the latch lets the next press fire.
			if (previosButtonName != string.Empty)
			{
				Debug.Log ("InputWrapper: clearing previousButton: " + previosButtonName);
			}
			previosButtonName = string.Empty;
		}
	
	}

	/// <summary>
	/// Exposes the menu stick threshold to other code.
	/// </summary>
	public float wiiUDeadzoneMenu { get { return WiiUDeadzoneMenu; } }

	/// <summary>
	/// Turns held directions into one event per gesture, fired on release. While a D-pad direction
	/// or a stick push past the menu threshold is held, its constant is stored in
	/// previosDirectionValue. When nothing is held, the stored direction's event fires and the
	/// value resets to 0. Example: hold right for ten frames, then let go; the first frame stores
	/// RIGHT, the held frames match nothing, and the first frame with nothing held fires
	/// OnRightPressed once.
	/// </summary>
	private void DirectionPresses()
	{
		// Check direction
		bool wiiURightPressed = false || Input.GetKeyUp (KeyCode.K);
		bool wiiURightUpPressed = false;
		
		bool wiiULeftPressed = false || Input.GetKeyUp (KeyCode.H);
		bool wiiULeftUpPressed = false;
		
		bool wiiUUpPressed = false || Input.GetKeyUp (KeyCode.U);
		bool wiiUUpUpPressed = false;
		
		bool wiiUDownPressed = false || Input.GetKeyUp (KeyCode.J);
		bool wiiUDownUpPressed = false;

		bool wiiURightPressedDir = false;
		bool wiiULeftPressedDir = false;
		bool wiiUUpPressedDir = false;
		bool wiiUDownPressedDir = false;

		if (!WiiUControllerDisconnect())
		{
			if (wiiUControllerChannel == 4)
			{
				wiiURightPressed = wiiUGamePadState.IsPressed(GamePadButton.Right);
				wiiULeftPressed = wiiUGamePadState.IsPressed(GamePadButton.Left);
				wiiUUpPressed = wiiUGamePadState.IsPressed(GamePadButton.Up);
				wiiUDownPressed = wiiUGamePadState.IsPressed(GamePadButton.Down);
				
				// On a GamePad, IsReleased stores a direction on its release frame even if it is
				// already pending, so the event fires on the following frame.
				wiiURightUpPressed = wiiUGamePadState.IsReleased(GamePadButton.Right);
				wiiULeftUpPressed = wiiUGamePadState.IsReleased(GamePadButton.Left);
				wiiUUpUpPressed = wiiUGamePadState.IsReleased(GamePadButton.Up);
				wiiUDownUpPressed = wiiUGamePadState.IsReleased(GamePadButton.Down);
				
				// Stick directions need more than WiiUDeadzoneMenu, so a push to exactly 0.5 does
				// not count.
				wiiURightPressedDir = wiiUGamePadState.lStick.x > WiiUDeadzoneMenu;
				wiiULeftPressedDir = wiiUGamePadState.lStick.x < -WiiUDeadzoneMenu;
				wiiUUpPressedDir = wiiUGamePadState.lStick.y > WiiUDeadzoneMenu;
				wiiUDownPressedDir = wiiUGamePadState.lStick.y < -WiiUDeadzoneMenu;
			}
			else if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
			{

				// Unlike ButtonPresses, the probe error is not checked here; the Classic array is
				// read only when classic is set and the probe reports CLASSIC.
				RemoteDevType remoteDeviceType = default(RemoteDevType);
				Remote.Access(wiiUControllerChannel).Probe(ref remoteDeviceType);

				if (classic && remoteDeviceType == RemoteDevType.CLASSIC)
				{
					wiiURightPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Right);
					wiiULeftPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Left);
					wiiUUpPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Up);
					wiiUDownPressed = wiiUClassicControllerStates[wiiUControllerChannel].IsPressed(ClassicButton.Down);
					
					wiiURightPressedDir = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.x > WiiUDeadzoneMenu;
					wiiULeftPressedDir = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.x < -WiiUDeadzoneMenu;
					wiiUUpPressedDir = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.y > WiiUDeadzoneMenu;
					wiiUDownPressedDir = wiiUClassicControllerStates[wiiUControllerChannel].leftStick.y < -WiiUDeadzoneMenu;
				}
				else
				{
					wiiURightPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Right);
					wiiULeftPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Left);
					wiiUUpPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Up);
					wiiUDownPressed = wiiUProControllerStates[wiiUControllerChannel].IsPressed(ProControllerButton.Down);
					
					wiiURightPressedDir = wiiUProControllerStates[wiiUControllerChannel].leftStick.x > WiiUDeadzoneMenu;
					wiiULeftPressedDir = wiiUProControllerStates[wiiUControllerChannel].leftStick.x < -WiiUDeadzoneMenu;
					wiiUUpPressedDir = wiiUProControllerStates[wiiUControllerChannel].leftStick.y > WiiUDeadzoneMenu;
					wiiUDownPressedDir = wiiUProControllerStates[wiiUControllerChannel].leftStick.y < -WiiUDeadzoneMenu;
				}
			}
		}
		
		// Each branch stores a direction only when it differs from the pending one, so holding a
		// direction stores it once. Moving straight to another direction replaces the pending one
		// without firing the first. Right is tested before left, left before up, and up before
		// down.
		if (wiiURightUpPressed || (wiiURightPressedDir && previosDirectionValue != RIGHT)|| (wiiURightPressed && previosDirectionValue != RIGHT))
		{
			// Process direction down
			previosDirectionValue = RIGHT;
			
		}
		else if (wiiULeftUpPressed || (wiiULeftPressedDir && previosDirectionValue != LEFT)|| (wiiULeftPressed && previosDirectionValue != LEFT))
		{
			// Process direction down
			previosDirectionValue = LEFT;
			
		}
		else if (wiiUUpUpPressed || (wiiUUpPressedDir && previosDirectionValue != UP)|| (wiiUUpPressed && previosDirectionValue != UP))
		{
			// Process direction down
			previosDirectionValue = UP;
			
		}
		else if (wiiUDownUpPressed || (wiiUDownPressedDir && previosDirectionValue != DOWN)||( wiiUDownPressed && previosDirectionValue != DOWN))
		{
			// Process direction down
			previosDirectionValue = DOWN;
			
		}
		else if (
			(previosDirectionValue == RIGHT || previosDirectionValue == LEFT || previosDirectionValue == UP || previosDirectionValue == DOWN) &&
			!wiiURightPressedDir && !wiiULeftPressedDir && !wiiUUpPressedDir && !wiiUDownPressedDir && 
			!wiiURightPressed && !wiiULeftPressed && !wiiUUpPressed && !wiiUDownPressed)
		{

			// Reached only when a direction is pending and nothing is held this frame.
			if (previosDirectionValue == RIGHT)
			{
				if (OnRightPressed != null)
				{
					OnRightPressed(this, null);
				}
			} 
			else if (previosDirectionValue == LEFT)
			{
				if (OnLeftPressed != null)
				{
					OnLeftPressed(this, null);
				}
			}
			else if (previosDirectionValue == UP)
			{
				if (OnUpPressed != null)
				{
					OnUpPressed(this, null);
				}
			}
			else if (previosDirectionValue == DOWN)
			{
				if (OnDownPressed != null)
				{
					OnDownPressed(this, null);
				}
			}
			
			// Same lazy EventSystem lookup as in ButtonPresses.
			if (eventSystem == null)
			{
				eventSystem = FindObjectOfType(typeof(EventSystem)) as EventSystem;
			}
			
			if (eventSystem != null && eventSystem.currentSelectedGameObject != null)
			{
				
				// The move vector is a unit step along the pending direction, filled in before
				// previosDirectionValue is cleared.
				AxisEventData eventData = new AxisEventData(eventSystem);
				
				
				if (previosDirectionValue == UP)
				{
					eventData.moveDir = MoveDirection.Up;
					eventData.moveVector = new Vector2(0, 1);
					
				}
				else if (previosDirectionValue == DOWN)
				{
					eventData.moveDir = MoveDirection.Down;
					eventData.moveVector = new Vector2(0, -1);
					
				}
				else if (previosDirectionValue == LEFT)
				{
					eventData.moveDir = MoveDirection.Left;
					eventData.moveVector = new Vector2(-1, 0);
					
				}
				else if (previosDirectionValue == RIGHT)
				{
					eventData.moveDir = MoveDirection.Right;
					eventData.moveVector = new Vector2(1, 0);
				}
			}
			
			// Resetting to 0 ends the gesture, so the next hold starts a new one.
			previosDirectionValue = 0;
			
		}
	}

	/// <summary>
	/// Makes the next poll run controller selection again. Cached states and the classic flag are
	/// kept until a new controller is picked.
	/// </summary>
	public void ResetControllerInUse()
	{
		wiiUControllerChannel = -1;
		Debug.Log ("InputWrapper: Reset Controller In Use");
	}

	/// <summary>
	/// Refreshes the cached state for the chosen channel and reports whether it is in error: true
	/// for any remote or GamePad error, and for channels above 4. With no channel it runs
	/// WiiUSetController and returns false, skipping the disconnect bookkeeping. Otherwise it
	/// passes the result to WiiUCheckControllerDisconnect, which may clear the channel.
	/// </summary>
	public bool WiiUControllerDisconnect()
	{
		bool disconnected = true;
		switch (wiiUControllerChannel)
		{
		case -1:
			WiiUSetController();
			return false;
		case 0:
				{
					RemoteState state0 = Remote.Access(0).state;
					// Only the Classic or the Pro slot is refreshed, according to classic; the
					// other array keeps its last value.
					if (classic)
						wiiUClassicControllerStates[wiiUControllerChannel] = state0.classic;
					else
						wiiUProControllerStates[wiiUControllerChannel] = state0.pro;
					
					disconnected = state0.err != RemoteError.NONE;
				}
				
			break;
		case 1:
				{
					RemoteState state1 = Remote.Access(1).state;
					if (classic)
						wiiUClassicControllerStates[wiiUControllerChannel] = state1.classic;
					else
						wiiUProControllerStates[wiiUControllerChannel] = state1.pro;
					
					disconnected = state1.err != RemoteError.NONE;
				}
			
			break;
		case 2:
				{
					RemoteState state2 = Remote.Access(2).state;
					if (classic)
						wiiUClassicControllerStates[wiiUControllerChannel] = state2.classic;
					else
						wiiUProControllerStates[wiiUControllerChannel] = state2.pro;
					
					disconnected = state2.err != RemoteError.NONE;
				}
			
			break;
		case 3:
				{
					RemoteState state3 = Remote.Access(3).state;
					if (classic)
						wiiUClassicControllerStates[wiiUControllerChannel] = state3.classic;
					else
						wiiUProControllerStates[wiiUControllerChannel] = state3.pro;
					
					disconnected = state3.err != RemoteError.NONE;
				}
			
			break;
		case 4:
			// Stored before the error test so that WiiUCheckControllerDisconnect can read
			// gamePadErr.
			wiiUGamePadState = GamePad.access.state;
			disconnected = wiiUGamePadState.gamePadErr != GamePadError.NONE;
			break;
		}
		WiiUCheckControllerDisconnect(disconnected);
		return disconnected;
	}

	/// <summary>
	/// Picks the controller whose A button is held. The GamePad is checked first; if chosen, it
	/// raises OnButtonAPressed at once and latches A so ButtonPresses does not fire it again.
	/// Remotes 0 to 3 are then scanned, and the lowest one holding A takes the channel, so a remote
	/// wins over the GamePad when both hold A. Picking a controller closes any open popup.
	/// </summary>
	public void WiiUSetController()
	{
		if (GamePad.access.error == GamePadError.NONE)
		{
			wiiUGamePadState = GamePad.access.state;
			
			if (wiiUGamePadState.IsPressed(GamePadButton.A))
			{
				wiiUControllerChannel = 4;
				previosButtonName = "buttonA";
				if (OnButtonAPressed != null)
				{
					OnButtonAPressed(this, null);
				}
				
				previousButtonValue = 0;
				Debug.Log (("InputWrapper: (re)connected gamepad!"));
				BaseSceneManager popupProvider = GameManagerRefresh.Instance as BaseSceneManager;
				if (popupProvider != null)
				{
					popupProvider.popupManager.Close();
				}
			}
		}
		
		for (int i = 0; i < wiiUProControllerStates.Length; i++)
		{
			// Only remotes reporting no error are probed; devices other than Pro and Classic
			// Controllers are skipped.
			if (Remote.Access(i).state.err == RemoteError.NONE)
			{
				RemoteDevType remoteDeviceType = default(RemoteDevType);
				Remote.Access(i).Probe(ref remoteDeviceType);
				
				if (remoteDeviceType == RemoteDevType.REMOTE_WUPC)
				{
					wiiUProControllerStates[i] = Remote.Access(i).state.pro;
					if (wiiUProControllerStates[i].IsPressed(ProControllerButton.A))
					{
						wiiUControllerChannel = i;
						classic = false;
						Debug.Log (("InputWrapper: (re)connected pro controller!"));

						BaseSceneManager popupProvider = GameManagerRefresh.Instance as BaseSceneManager;
						if (popupProvider != null)
						{
							popupProvider.popupManager.Close();
						}
						return;
					}
				} else if (remoteDeviceType == RemoteDevType.CLASSIC)
				{
					wiiUClassicControllerStates[i] = Remote.Access(i).state.classic;
					if (wiiUClassicControllerStates[i].IsPressed(ClassicButton.A))
					{
						wiiUControllerChannel = i;
						classic = true;
						Debug.Log (("InputWrapper: (re)connected classic controller!"));
						
						BaseSceneManager popupProvider = GameManagerRefresh.Instance as BaseSceneManager;
						if (popupProvider != null)
						{
							popupProvider.popupManager.Close();
						}
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Acts on the result of each poll. On error, a GamePad that timed out or is not connected, or
	/// a remote reporting INVALID, is dropped at once. CONNECT_BUSY drops the remote after more
	/// than wiiUMaxBusyTime seconds of busy polls, and other errors are logged while the channel is
	/// kept. Dropping clears the channel and calls NoController only when the current
	/// GameManagerRefresh instance is a BaseSceneManager. With no error, it ends any busy run and,
	/// for a classic channel, watches for the Classic Controller going away.
	/// </summary>
	private void WiiUCheckControllerDisconnect(bool disconnected)
	{
		if (disconnected)
		{
			if ((wiiUControllerChannel == 4 && (GamePadError.TIMEOUT == wiiUGamePadState.gamePadErr || GamePadError.NOT_CONNECTED == wiiUGamePadState.gamePadErr)) ||
			    (wiiUControllerChannel > -1 && wiiUControllerChannel < 4 && Remote.Access (wiiUControllerChannel).state.err == RemoteError.INVALID))
			{
				string error = 
					wiiUControllerChannel == 4 ? wiiUGamePadState.gamePadErr.ToString () :
					wiiUControllerChannel > -1 ? (classic ? "Classic: " : "Pro ") + Remote.Access (wiiUControllerChannel).state.err.ToString () : "wiiuControllerChannel of -1";
				
				Debug.Log ("InputWrapper: Controller disconnected: channel : "+wiiUControllerChannel+" error: "+error);

				BaseSceneManager popupProvider = GameManagerRefresh.Instance as BaseSceneManager;
				if (popupProvider != null)
				{
					wiiUControllerChannel = -1;
					popupProvider.NoController();
				}

			}
			else if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4 && Remote.Access (wiiUControllerChannel).state.err == RemoteError.CONNECT_BUSY)
			{
				Debug.Log ("InputWrapper: Controller busy for "+wiiUBusyCount+" ticks : channel : "+wiiUControllerChannel);

				// Example: the first busy poll at t=20.0 stores the start time; a poll at t=25.2
				// measures 5.2 seconds, over the 5 second limit, and drops the controller.
				if (wiiUBusyCount > 0)
				{
					float currentBusyTime = Time.realtimeSinceStartup - wiiUFirstBusyTime;
					if (currentBusyTime > wiiUMaxBusyTime)
					{
						Debug.Log ("InputWrapper: Controller busy for "+currentBusyTime+" seconds : channel : "+wiiUControllerChannel+" : Assuming controller disconnected");

						BaseSceneManager popupProvider = GameManagerRefresh.Instance as BaseSceneManager;
						if (popupProvider != null)
						{
							wiiUControllerChannel = -1;
							popupProvider.NoController();
						}
					}
				}
				else
				{
					Debug.Log ("InputWrapper: Setting time when controller first started being busy");
					wiiUFirstBusyTime = Time.realtimeSinceStartup;
				}
				// The count keeps growing across the run and is zeroed only by a poll without
				// error.
				wiiUBusyCount++;
			}	
			else if (wiiUControllerChannel > -1)
			{
				string error = 
					wiiUControllerChannel == 4 ? wiiUGamePadState.gamePadErr.ToString () :
					wiiUControllerChannel > -1 ? (classic ? "Classic: " : "Pro ") + Remote.Access (wiiUControllerChannel).state.err.ToString () : "wiiuControllerChannel of -1";
				
				Debug.Log ("InputWrapper: Some other error with controller: channel : "+wiiUControllerChannel+" error: "+error+" : Ignoring...");
			}
		}
		else
		{

			// Recording the end time here arms the short cooldown that ButtonPresses applies after
			// a busy run.
			if (wiiUBusyCount > 0)
			{
				Debug.Log ("InputWrapper: Setting time when controller stopped being busy");
				wiiULastBustTime = Time.realtimeSinceStartup;
			}

			wiiUBusyCount = 0;

			// More disco checks
			if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4 && classic)
			{
				// Both the reported device type and a fresh probe must say CLASSIC; either one
				// differing starts or continues the mismatch timer.
				RemoteDevType remoteState_devType = Remote.Access (wiiUControllerChannel).state.devType;
				RemoteDevType remoteDeviceType = default(RemoteDevType);
				Remote.Access(wiiUControllerChannel).Probe(ref remoteDeviceType);
				
				if (remoteDeviceType != RemoteDevType.CLASSIC || remoteState_devType != RemoteDevType.CLASSIC)
				{
					if (wiiUClassicDiscoCount > 0)
					{
						float timeout = Time.realtimeSinceStartup - wiiUFirstClassicDiscoTime;
						if (timeout > wiiUMaxClassicDiscoTime)
						{
							BaseSceneManager popupProvider = GameManagerRefresh.Instance as BaseSceneManager;
							if (popupProvider != null)
							{
								wiiUControllerChannel = -1;
								popupProvider.NoController();
							}
							return;
						}
					}
					else
					{
						wiiUFirstClassicDiscoTime = Time.realtimeSinceStartup;
					}
					wiiUClassicDiscoCount++;
				}
				else
				{
					// One matching poll resets the mismatch run.
					wiiUClassicDiscoCount = 0;
				}
			}
		}
	}


	/// <summary>
	/// Returns the raw left stick of the chosen controller with no deadzone applied, or zero when
	/// disconnected or when no controller is chosen.
	/// </summary>
	public Vector2 WiiUGetLeftStickInput()
	{
		if (!WiiUControllerDisconnect ())
		{
			if (wiiUControllerChannel == 4)
			{
				return wiiUGamePadState.lStick;
			}
			else if (wiiUControllerChannel > -1 && wiiUControllerChannel < 4)
			{
				if (classic)
					return wiiUClassicControllerStates[wiiUControllerChannel].leftStick;
				else
					return wiiUProControllerStates[wiiUControllerChannel].leftStick;
			}
		}

		return Vector2.zero;
	}
	#endregion
}
