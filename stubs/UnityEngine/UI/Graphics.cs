// Plain stand-in for the Unity engine: the UI graphics (Text, Image, RawImage), Shadow and CanvasScaler; values kept, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// Unity runs the material through each IMaterialModifier on the object, such as a Mask;
        /// this stub applies none.
        /// </summary>
        public virtual Material materialForRendering
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(new Shader("UI/Default"));
                }
                return m_Material;
            }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        internal override string ShownText { get { return text; } }
    }

    /// <summary>
    /// SetNativeSize does nothing on this Image, unlike Unity, which sizes it to the sprite.
    /// </summary>
    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        /// <summary>
        /// Unity also scales this size by uvRect, which this stub lacks.
        /// </summary>
        public override void SetNativeSize()
        {
            if (m_Texture != null)
            {
                rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
            }
        }
    }

    public class Shadow : UIBehaviour
    {
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -600f, 600f), Mathf.Clamp(value.y, -600f, 600f)); }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        private float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }
    }
}
