/*
 * Destroys its own GameObject once more than two seconds of scaled game time have passed since it
 * began updating.
 */
using UnityEngine;

public class KillExplosion : MonoBehaviour
{
    const float KILL_TIME = 2.0f;
    private float timeNow = 0.0f;

    void Start()
    {
        
    }

    void Update()
    {
        timeNow += Time.deltaTime;
        if(timeNow > KILL_TIME)
        {
            Destroy(gameObject);
        }
    }
}
