/*
 * Keeps one persistent instance that shows a spinning two-part wait icon while QueueSize is above
 * zero. Callers raise the count with IncrementToQueue and lower it after a delay with
 * DecrementToQueue. The up and down flags set in the inspector drive the same calls from Update.
 * The first increment from zero starts the rotation coroutine and shows both icons. The coroutine
 * hides them again once the count falls back to zero.
 */
using UnityEngine;
using System.Collections;

public class WaitManager : MonoBehaviour
{
    private static WaitManager mInstance;
    public static WaitManager Instance
    {
        get { return mInstance; }
    }

    public tk2dSprite waitIconOuter;
    public tk2dSprite waitIconInner;

    public float iconRotateSpeedRight = 1;
    public float iconRotateSpeedLeft = -1;

    public bool up = false;
    public bool down = false;


    public int QueueSize = 0;

    void Awake()
    {
        // A second instance destroys its own GameObject, so the first one keeps Instance.
        if (mInstance != null && mInstance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            mInstance = this;
        }

        DontDestroyOnLoad(this.gameObject);
    }
	// Use this for initialization
	void Start ()
    {
	
	}

    void Update()
    {

        if (up)
        {
            IncrementToQueue();
            up = false;
        }
        else if (down) //default delay of half a second
        {
            DecrementToQueue(0.5f);
            down = false;
        }

    }

    IEnumerator StartWaitIcon()
    {
        //rotate while there are things waiting
        while (QueueSize > 0)
        {
            waitIconOuter.transform.Rotate(0, 0, iconRotateSpeedRight * Time.deltaTime);
            waitIconInner.transform.Rotate(0, 0, iconRotateSpeedLeft * Time.deltaTime);
            yield return null;
        }

        //turn off icon
        waitIconOuter.gameObject.SetActive(false);
        waitIconInner.gameObject.SetActive(false);
    }

    public void IncrementToQueue()
    {
        QueueSize++;
        // Only the step from 0 to 1 starts the coroutine, so nested waits share one spinner.
        if (QueueSize == 1)
        {
            StartCoroutine("StartWaitIcon");
            waitIconOuter.gameObject.SetActive(true);
            waitIconInner.gameObject.SetActive(true);
        }
    }

    public void DecrementToQueue(float delay = 0.5f)
    {
        StartCoroutine("StartDecrement", delay);
    }

    IEnumerator StartDecrement(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The check keeps QueueSize from going below zero when decrements outnumber increments.
        if (QueueSize > 0)
        {
            QueueSize--;
        }
    }
}
