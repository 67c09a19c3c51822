// Plain stand-in for the Unity engine: Collider2D, BoxCollider2D, CircleCollider2D and Collision2D.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected Collider2D()
        {
            LiveList<Collider2D>.Add(this);
            Physics2D.Start();
        }

        // The body this collider moves with: on its own object or the nearest ancestor.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Physics2D.Shape s = Physics2D.ShapeOf(this);
                return new Bounds(new Vector3(s.center.x, s.center.y, transform.position.z), new Vector3(s.half.x * 2f, s.half.y * 2f, 0f));
            }
        }

        // World-space half extents of the collider's local axes (x and y), and its world centre.
        internal void WorldAxes(out Vector2 center, out Vector2 axisX, out Vector2 axisY)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(offset);
            center = c;
            axisX = t.TransformPoint(new Vector3(offset.x + 1f, offset.y, 0f)) - c;
            axisY = t.TransformPoint(new Vector3(offset.x, offset.y + 1f, 0f)) - c;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Unlike Unity's Collision2D, which also gives contact points, relative velocity, the other
    /// rigidbody and otherCollider, this stub carries only the other collider and that collider's
    /// object and transform.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
