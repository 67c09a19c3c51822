/*
 * Keeps a UI frame time that is not affected by Time.timeScale; Init seeds the baseline and Update
 * refreshes it each frame.
 */
using UnityEngine;

public static class tk2dUITime
{
	static double lastRealTime = 0;
	static float _deltaTime = 1.0f / 60.0f;
    public static float deltaTime { get { return _deltaTime; } }
	
	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}
	
	public static void Update()
	{
		var currentTime = Time.realtimeSinceStartup;

        // A near-zero scale uses real elapsed time capped at 1/15 s; otherwise dividing undoes the
        // scale, so 0.01 s at scale 0.5 gives 0.02 s.
        if (Time.timeScale < 0.001f)
			_deltaTime = Mathf.Min(1.0f / 15.0f, (float)(currentTime - lastRealTime)); 
		else
			_deltaTime = Time.deltaTime / Time.timeScale;

		lastRealTime = currentTime;
		
	}
}
