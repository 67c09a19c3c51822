/*
 * Frame timer helper: Wait adds this frame's delta to a counter the caller holds, and returns true
 * once the counter reaches the wait time.
 */
using UnityEngine;

public class Utilities : MonoBehaviour
{
    public static bool Wait(ref  float pTimeNow, float pWaitTime, bool pIsLooping = false)
    {
        pTimeNow += Time.deltaTime;

        if (pTimeNow >= pWaitTime)
        {
            if (pIsLooping)
                pTimeNow = 0;

            return true;
        }
        return false;
    }
}
