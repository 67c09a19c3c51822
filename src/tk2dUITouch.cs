/*
 * Immutable touch record with the same fields as Unity's Touch, built either from a Touch or from
 * separate values. Its properties are set only in the constructors, and ToString joins them with
 * commas.
 */
using UnityEngine;

public struct tk2dUITouch
{
    public const int MOUSE_POINTER_FINGER_ID = 9999;
    /// <summary>
    /// Chaining to this() zero-fills the struct first, which lets the constructor assign the
    /// auto-properties through their private setters.
    /// </summary>
    public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) : this()
    {
        this.phase = _phase;
        this.fingerId = _fingerId;
        this.position = _position;
        this.deltaPosition = _deltaPosition;
        this.deltaTime = _deltaTime;
    }

    public tk2dUITouch(Touch touch) : this()
    {
        this.phase = touch.phase;
        this.fingerId = touch.fingerId;
        this.position = touch.position;
        this.deltaPosition = touch.deltaPosition;
        this.deltaTime = touch.deltaTime;
    }

	public TouchPhase	phase			{get; private set;}
	public int			fingerId		{get; private set;}
	public Vector2		position		{get; private set;}
	public Vector2		deltaPosition	{get; private set;}
	public float		deltaTime		{get; private set;}

    public override string ToString()
    {
        return phase.ToString()+","+fingerId+","+position+","+deltaPosition+","+deltaTime;
    }
}
