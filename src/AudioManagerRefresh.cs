/*
 * Holds the game's volume levels and audio sources in static fields so scene managers can reach
 * them. Start takes the object's own AudioSource as the music source and adds a looping copy of
 * its clip routed to the GamePad. It also adds two SFX sources, one routed to the GamePad, and
 * then applies the stored volumes. LoadVolumes reads the TV music and SFX levels from the save
 * data when that data is loaded, and the GamePad levels from PlayerPrefs; it can be called again
 * later to refresh them.
 */
using UnityEngine;

/// <summary>
/// Simple AudioManager to inti and persist the Audioclips handled by the game.
/// </summary>
public class AudioManagerRefresh : MonoBehaviour
{

    public static float MusicVolume = 0.3f;

    public static float SFXVolume = 0.2f;

    //Gamepad

    public const string GamepadMusicVol = "SOUND_VOLUME_GAMEPAD_MUSIC";
    public const string GamepadSFXVol = "SOUND_VOLUME_GAMEPAD_SFX";

    public static float GamePadSFXVolume = 0.2f;
    public static float GamePadMusicVolume = 0.0f;

    public static AudioSource audios;
    public static AudioSource gamepadaudios;

    public static AudioSource audiosfx;
    public static AudioSource gamepadaudiosfx;

	// Use this for initialization
	void Start ()
	{
        audios = GetComponent<AudioSource>();
                
        //gamepad
     
        //default audio source is tv
        gamepadaudios = this.gameObject.AddComponent<AudioSource>();

        // The GamePad copy starts on the same clip as the TV music source. Its volume defaults to
        // 0, so it stays silent until a stored GamePad level is loaded.
        gamepadaudios.clip = audios.clip;
        gamepadaudios.playOnAwake = true;
        gamepadaudios.Play();
        gamepadaudios.loop = true;
        gamepadaudios.volume = GamePadMusicVolume;
        UnityEngine.WiiU.AudioSourceOutput.Assign(gamepadaudios, UnityEngine.WiiU.AudioOutput.GamePad);


        //SFX
        audiosfx = this.gameObject.AddComponent<AudioSource>();
        gamepadaudiosfx = this.gameObject.AddComponent<AudioSource>();

        //default audio source is tv
        UnityEngine.WiiU.AudioSourceOutput.Assign(gamepadaudiosfx, UnityEngine.WiiU.AudioOutput.GamePad);

        LoadVolumes();
	}

    void Update()
    {

    }


    public static void LoadVolumes()
    {
        // If the save manager or its data is missing, the current static values are kept (0.3
        // music and 0.2 SFX by default).
        if (SaveLoadManagerRefresh.Instance == null || SaveLoadManagerRefresh.Instance.saveLoadManager == null 
            || SaveLoadManagerRefresh.Instance.saveLoadManager.GameData == null)
        {
        }
        else
        {
            MusicVolume = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.MusicVolume;
            SFXVolume = SaveLoadManagerRefresh.Instance.saveLoadManager.GameData.SFXVolume;
        }

        // The sources are touched only once Start has created them; before that, only the statics
        // change, and Start applies them when it calls this method.
        if (audios != null && audiosfx != null)
        {
            audios.volume = MusicVolume;
            audiosfx.volume = SFXVolume;
        }

        // GamePad levels change only when the PlayerPrefs key exists, so without a saved value the
        // defaults remain.
        if (PlayerPrefs.HasKey(GamepadMusicVol))
        {
            GamePadMusicVolume = PlayerPrefs.GetFloat(GamepadMusicVol);

            if (gamepadaudios != null)
            {
                gamepadaudios.volume = GamePadMusicVolume;
            }
        }

        if (PlayerPrefs.HasKey(GamepadSFXVol))
        {
            GamePadSFXVolume = PlayerPrefs.GetFloat(GamepadSFXVol);

            if (gamepadaudiosfx != null)
            {
                gamepadaudiosfx.volume = GamePadSFXVolume;
            }
        }
    }
}
