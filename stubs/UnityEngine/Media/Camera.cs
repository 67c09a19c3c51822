// Plain stand-in for the Unity engine: Camera (nothing is drawn; orthographic and perspective maths are real).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;
        public int targetDisplay;
        private float m_Aspect = -1f;

        public Camera()
        {
            LiveList<Camera>.Add(this);
        }

        /// <summary>
        /// Unlike Unity, which gives null when no enabled camera is tagged MainCamera, this falls
        /// back to the first live enabled camera, so a scene with any camera never gets null here.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Live())
                {
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        public static Camera[] allCameras
        {
            get { return Live().ToArray(); }
        }

        internal static List<Camera> Live()
        {
            return LiveList<Camera>.Active().FindAll(c => c.enabled);
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : pixelWidth / (float)pixelHeight; }
            set { m_Aspect = value; }
        }

        private float HalfHeightAt(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z);
            Vector3 local = new Vector3(
                (position.x / pixelWidth * 2f - 1f) * hh * aspect,
                (position.y / pixelHeight * 2f - 1f) * hh,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeightAt(local.z);
            return new Vector3(local.x / (2f * hh * aspect) + 0.5f, local.y / (2f * hh) + 0.5f, local.z);
        }

        internal bool Sees(Bounds bounds)
        {
            Quaternion rot = transform.rotation;
            Vector3 pos = transform.position;
            Vector3 c = bounds.center, e = bounds.extents;
            Vector3 local = Quaternion.Inverse(rot) * (c - pos);
            if (local.z + e.z < nearClipPlane || local.z - e.z > farClipPlane)
            {
                return false;
            }
            float hh = HalfHeightAt(Math.Max(local.z, nearClipPlane));
            float hw = hh * aspect;
            Vector3 r = rot * Vector3.right, u = rot * Vector3.up;
            float ex = Math.Abs(r.x) * e.x + Math.Abs(r.y) * e.y + Math.Abs(r.z) * e.z;
            float ey = Math.Abs(u.x) * e.x + Math.Abs(u.y) * e.y + Math.Abs(u.z) * e.z;
            if (Math.Abs(local.x) > hw + ex || Math.Abs(local.y) > hh + ey)
            {
                return false;
            }
            Vector3 d = c - pos;
            float wx = Math.Abs(r.x) * hw + Math.Abs(u.x) * hh;
            float wy = Math.Abs(r.y) * hw + Math.Abs(u.y) * hh;
            return Math.Abs(d.x) <= e.x + wx && Math.Abs(d.y) <= e.y + wy;
        }
    }
}
