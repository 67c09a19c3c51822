// Plain stand-in for the Unity engine: Button and Slider, the UI controls that act on submit, click, move and drag.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// There is no wholeNumbers option here. Unity steps by 1 when it is set, and otherwise by
        /// a tenth of the range, as here.
        /// </summary>
        private float stepSize { get { return (m_MaxValue - m_MinValue) * 0.1f; } }

        // The screen shows a slider's value as its handle's place.
        internal override string ShownText { get { return m_Value.ToString("0.00"); } }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (FindSelectableOnLeft() == null)
                    {
                        Set(value - stepSize, true);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Right:
                    if (FindSelectableOnRight() == null)
                    {
                        Set(value + stepSize, true);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                UpdateDrag(eventData);
            }
        }

        // The value at the pointer's place along the slider's width: min at its left end, max at its right end.
        private void UpdateDrag(PointerEventData eventData)
        {
            RectTransform rt = GetComponent<RectTransform>();
            float x = GraphicRaycaster.LocalPoint(rt, eventData.position).x;
            // The value follows the pointer across the slider's whole width, left to right only,
            // with no handle offset. Unity measures along the handle's area and keeps the grab
            // offset when the handle itself is pressed. For example, a pointer at a quarter width
            // left of centre gives x / width + 0.5 = 0.25 of the range.
            Set(Mathf.Lerp(m_MinValue, m_MaxValue, x / rt.sizeDelta.x + 0.5f), true);
        }

        public override Selectable FindSelectableOnLeft()
        {
            return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();
        }
    }
}
