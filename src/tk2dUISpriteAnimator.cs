/*
 * Advances sprite animation each frame using the UI clock instead of scaled game time.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator 
{
	public override void LateUpdate () 
	{
		UpdateAnimation(tk2dUITime.deltaTime);
	}
}
