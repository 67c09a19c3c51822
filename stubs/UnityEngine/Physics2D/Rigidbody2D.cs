// Plain stand-in for the Unity engine: Rigidbody2D (velocity integrated at each fixed step; no rotation dynamics).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool freezeRotation;

        public Rigidbody2D()
        {
            LiveList<Rigidbody2D>.Add(this);
            Physics2D.Start();
        }
    }
}
