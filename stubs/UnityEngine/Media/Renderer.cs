// Plain stand-in for the Unity engine: Renderer, SpriteRenderer, MeshRenderer (nothing is drawn; visibility is computed).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        public string sortingLayerName = "Default";
        private Material m_Material;
        [NonSerialized]
        private bool m_MaterialInstanced;
        [NonSerialized]
        private int m_VisibleFrame = -1;
        [NonSerialized]
        private bool m_Visible;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            get
            {
                if (!m_MaterialInstanced)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null);
                    m_MaterialInstanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialInstanced = true;
            }
        }

        // Local size and centre of what is drawn; a tile sprite is 0.48 units square.
        internal virtual Bounds LocalBounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(0.48f, 0.48f, 0f)); }
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Transform t = transform;
                Vector3 c = t.TransformPoint(local.center);
                Vector3 ex = t.TransformPoint(local.center + new Vector3(local.extents.x, 0f, 0f)) - c;
                Vector3 ey = t.TransformPoint(local.center + new Vector3(0f, local.extents.y, 0f)) - c;
                Vector3 size = new Vector3(
                    Math.Abs(ex.x) + Math.Abs(ey.x),
                    Math.Abs(ex.y) + Math.Abs(ey.y),
                    Math.Abs(ex.z) + Math.Abs(ey.z)) * 2f;
                return new Bounds(c, size);
            }
        }

        // Computed once a frame, as Unity computes it once per render.
        public bool isVisible
        {
            get
            {
                if (m_VisibleFrame != Time.frameCount)
                {
                    m_VisibleFrame = Time.frameCount;
                    m_Visible = ComputeVisible();
                }
                return m_Visible;
            }
        }

        /// <summary>
        /// Unlike Unity, no culling mask, occlusion or actual draw takes part: any enabled live
        /// camera whose view box takes in these bounds makes the renderer count as visible.
        /// </summary>
        private bool ComputeVisible()
        {
            if (!m_Enabled || IsDestroyed || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Bounds b = bounds;
            foreach (Camera c in Camera.Live())
            {
                if (c.Sees(b))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds
        {
            get { return sprite != null ? sprite.bounds : base.LocalBounds; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
