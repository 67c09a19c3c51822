// Plain stand-in for the Unity engine: Button and Slider, the UI controls that act on submit, click and move.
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

    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private Direction m_Direction = Direction.LeftToRight;
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public Direction direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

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

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private bool horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }

        private bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

        private float stepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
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
                    if (horizontal && FindSelectableOnLeft() == null)
                    {
                        Set(reverseValue ? value + stepSize : value - stepSize, true);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Right:
                    if (horizontal && FindSelectableOnRight() == null)
                    {
                        Set(reverseValue ? value - stepSize : value + stepSize, true);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Up:
                    if (!horizontal && FindSelectableOnUp() == null)
                    {
                        Set(reverseValue ? value - stepSize : value + stepSize, true);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
                case MoveDirection.Down:
                    if (!horizontal && FindSelectableOnDown() == null)
                    {
                        Set(reverseValue ? value + stepSize : value - stepSize, true);
                    }
                    else
                    {
                        base.OnMove(eventData);
                    }
                    break;
            }
        }

        public override Selectable FindSelectableOnLeft()
        {
            return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnRight();
        }

        public override Selectable FindSelectableOnUp()
        {
            return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnUp();
        }

        public override Selectable FindSelectableOnDown()
        {
            return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnDown();
        }
    }
}
