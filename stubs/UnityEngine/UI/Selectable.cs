// Plain stand-in for the Unity engine: Selectable with its colours and navigation, ColorBlock and Navigation.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block = new ColorBlock();
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                block.pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
                block.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                block.colorMultiplier = 1f;
                block.fadeDuration = 0.1f;
                return block;
            }
        }
    }

    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation
        {
            get
            {
                Navigation navigation = new Navigation();
                navigation.mode = Mode.Automatic;
                return navigation;
            }
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        private Navigation m_Navigation = Navigation.defaultNavigation;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private bool m_Interactable = true;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        /// <summary>
        /// Unlike Unity, which also needs each parent CanvasGroup to allow interaction, this stub
        /// reads only the interactable flag.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Unity measures from this rect's edge in the move direction to each target's rect
            // centre; this stub uses both transforms' positions, so close or large elements can
            // rank differently.
            Vector3 pos = transform.position;
            float maxScore = float.NegativeInfinity;
            Selectable bestPick = null;
            foreach (Selectable sel in Object.AllLive<Selectable>())
            {
                if (sel == this || !sel.IsActive() || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 myVector = sel.transform.position - pos;
                float dot = Vector3.Dot(dir, myVector);
                if (dot <= 0)
                {
                    continue;
                }
                float score = dot / myVector.sqrMagnitude;
                if (score > maxScore)
                {
                    maxScore = score;
                    bestPick = sel;
                }
            }
            return bestPick;
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindSelectableOn(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindSelectableOn(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindSelectableOn(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindSelectableOn(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);
        }

        private Selectable FindSelectableOn(Navigation.Mode axis, Selectable explicitPick, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitPick;
            }
            if ((m_Navigation.mode & axis) != 0)
            {
                return FindSelectable(transform.rotation * dir);
            }
            return null;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive())
            {
                eventData.selectedObject = sel.gameObject;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Unity returns at once for any button but the left; this stub selects on every
            // button.
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        /// <summary>
        /// Unity marks the selection here and runs the colour transition; this stub does nothing.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
