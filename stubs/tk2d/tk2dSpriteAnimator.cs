// Plain stand-in for the 2D toolkit: a sprite animator whose clip clock advances each frame.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    private float clipTime;

    public virtual void LateUpdate()
    {
        UpdateAnimation(Time.deltaTime);
    }

    public void UpdateAnimation(float deltaTime)
    {
        clipTime += deltaTime;
    }
}
