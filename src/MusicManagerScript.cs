/*
 * Finds the scene object named GameMusic and sets the clip on its AudioSource from newMusic. Awake
 * does this only when exactly one clip is given and it differs from the current one, taking the
 * volume from AudioManagerRefresh.MusicVolume. StartMusic and StopMusic change or stop the track
 * later.
 */
using UnityEngine;

public class MusicManagerScript : MonoBehaviour
{
    public AudioClip[] newMusic;

    public bool autoPlay;

	// Use this for initialization
	void Awake ()
    {
        GameObject lMusic = GameObject.Find("GameMusic");
        // Only a one-element array takes effect here. With two or more clips, Awake leaves the
        // music alone and callers choose a track through StartMusic.
        if (lMusic != null && newMusic != null && newMusic.Length > 0 && newMusic.Length < 2 && lMusic.GetComponent<AudioSource>().clip != newMusic[0])
        {
            lMusic.GetComponent<AudioSource>().clip = newMusic[0];

            lMusic.GetComponent<AudioSource>().volume = AudioManagerRefresh.MusicVolume;

            if (autoPlay)
            {
                lMusic.GetComponent<AudioSource>().Play();
            }
        }
	}

	// Update is called once per frame
	void Update ()
    {
	
	}

    public void StartMusic(int index = -1) //-1 to re-run current music
    {
        GameObject lMusic = GameObject.Find("GameMusic");
        AudioSource lMusicSource = lMusic.GetComponent<AudioSource>();
        // Returns early when the requested clip is already assigned, so a playing track is not
        // restarted. Index -1 skips this test.
        if (index >= 0 && lMusicSource.clip == newMusic[index])//this music is already set
            return;

        if (lMusic != null)
        {
            int lIndex = index;
            // Any negative index maps to clip 0, so -1 replays the first clip from its start.
            if (lIndex < 0)
                lIndex = 0;

            lMusicSource.clip = newMusic[lIndex];
            if (lMusicSource.clip != null)
                lMusicSource.Play();

        }
    }

    public void StopMusic()
    {
        GameObject lMusic = GameObject.Find("GameMusic");
        if (lMusic != null && lMusic.GetComponent<AudioSource>().clip != null)
            lMusic.GetComponent<AudioSource>().Stop();
    }
}
