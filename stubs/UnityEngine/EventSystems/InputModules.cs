// Plain stand-in for the Unity engine: the input modules that turn axes, buttons and taps into UI events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        [System.NonSerialized] private EventSystem m_EventSystem;

        protected EventSystem eventSystem
        {
            get
            {
                if (m_EventSystem == null)
                {
                    m_EventSystem = GetComponent<EventSystem>();
                }
                return m_EventSystem;
            }
        }

        public abstract void Process();

        public virtual bool ShouldActivateModule()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        /// <summary>
        /// A new object is made on each call here, whereas Unity's module reuses one cached object
        /// and resets it.
        /// </summary>
        protected virtual BaseEventData GetBaseEventData()
        {
            return new BaseEventData(eventSystem);
        }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        /// <summary>
        /// These axis and button names are fixed here; Unity's StandaloneInputModule reads them
        /// from settable fields that default to these names.
        /// </summary>
        private const string HorizontalAxis = "Horizontal";
        private const string VerticalAxis = "Vertical";
        private const string SubmitButton = "Submit";
        private const string CancelButton = "Cancel";
        private const float MoveDeadZone = 0.6f;

        private float m_InputActionsPerSecond = 10f;
        private float m_RepeatDelay = 0.5f;
        private bool m_ForceModuleActive;

        [System.NonSerialized] private float m_PrevActionTime;
        [System.NonSerialized] private Vector2 m_LastMoveVector;
        [System.NonSerialized] private Vector2 m_PrevRawMove;
        [System.NonSerialized] private int m_ConsecutiveMoveCount;
        [System.NonSerialized] private GameObject m_DragTarget;
        [System.NonSerialized] private bool m_Dragging;
        [System.NonSerialized] private Vector2 m_LastTouch;

        public bool forceModuleActive
        {
            get { return m_ForceModuleActive; }
            set { m_ForceModuleActive = value; }
        }

        public override bool ShouldActivateModule()
        {
            if (!base.ShouldActivateModule())
            {
                return false;
            }
            // Mouse movement and mouse button presses do not count here; Unity's module also
            // activates on them.
            return m_ForceModuleActive
                || Input.GetButtonDown(SubmitButton)
                || Input.GetButtonDown(CancelButton)
                || !Mathf.Approximately(Input.GetAxisRaw(HorizontalAxis), 0f)
                || !Mathf.Approximately(Input.GetAxisRaw(VerticalAxis), 0f)
                || Input.touchCount > 0;
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            GameObject toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null)
            {
                toSelect = eventSystem.firstSelectedGameObject;
            }
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            eventSystem.SetSelectedGameObject(null, GetBaseEventData());
        }

        /// <summary>
        /// Only navigation and touch are handled here; Unity's module also sends update-selected
        /// events, processes the mouse and skips submit once a move event was used.
        /// </summary>
        public override void Process()
        {
            if (eventSystem.sendNavigationEvents)
            {
                SendMoveEventToSelectedObject();
                SendSubmitEventToSelectedObject();
            }
            ProcessTouch();
        }

        // A touch taps on its first frame. While it is held and moves, the object it pressed that takes drags gets
        // begin-drag and drag events, and end-drag when the touch is lifted.
        private void ProcessTouch()
        {
            bool touching = Input.touchCount > 0;
            if (touching && !VirtualInput.TouchLastFrame)
            {
                m_Dragging = false;
                m_DragTarget = ProcessTap(VirtualInput.TouchPosition);
            }
            else if (touching && m_DragTarget != null && VirtualInput.TouchPosition != m_LastTouch)
            {
                if (!m_Dragging)
                {
                    // Dragging starts on any change of touch position here; Unity waits until the
                    // pointer passes the event system's drag threshold.
                    m_Dragging = true;
                    ExecuteEvents.Execute(m_DragTarget, Pointer(m_LastTouch), ExecuteEvents.beginDragHandler);
                }
                ExecuteEvents.Execute(m_DragTarget, Pointer(VirtualInput.TouchPosition), ExecuteEvents.dragHandler);
            }
            else if (!touching && m_Dragging)
            {
                m_Dragging = false;
                ExecuteEvents.Execute(m_DragTarget, Pointer(m_LastTouch), ExecuteEvents.endDragHandler);
            }
            m_LastTouch = VirtualInput.TouchPosition;
        }

        // Pointer data at a touch position as the raycasters leave it (a raycaster may rescale the position in place).
        private PointerEventData Pointer(Vector2 position)
        {
            PointerEventData pointer = new PointerEventData(eventSystem);
            pointer.position = position;
            eventSystem.RaycastAll(pointer, new List<RaycastResult>());
            return pointer;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            if (Input.GetButtonDown(SubmitButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            }
            if (Input.GetButtonDown(CancelButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
            }
            // Always false here; Unity returns whether the event data was used.
            return false;
        }

        protected bool SendMoveEventToSelectedObject()
        {
            float time = Time.realtimeSinceStartup;
            Vector2 movement = new Vector2(Input.GetAxisRaw(HorizontalAxis), Input.GetAxisRaw(VerticalAxis));
            Vector2 previous = m_PrevRawMove;
            m_PrevRawMove = movement;
            if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }
            bool allow = (movement.x != 0f && previous.x == 0f) || (movement.y != 0f && previous.y == 0f);
            bool similarDir = Vector2.Dot(movement, m_LastMoveVector) > 0;
            if (!allow)
            {
                if (similarDir && m_ConsecutiveMoveCount == 1)
                {
                    allow = time > m_PrevActionTime + m_RepeatDelay;
                }
                else
                {
                    allow = time > m_PrevActionTime + 1f / m_InputActionsPerSecond;
                }
            }
            if (!allow)
            {
                return false;
            }
            AxisEventData axisEventData = new AxisEventData(eventSystem);
            axisEventData.moveVector = movement;
            axisEventData.moveDir = DetermineMoveDirection(movement.x, movement.y, MoveDeadZone);
            if (axisEventData.moveDir == MoveDirection.None)
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            if (!similarDir)
            {
                m_ConsecutiveMoveCount = 0;
            }
            m_ConsecutiveMoveCount++;
            m_PrevActionTime = time;
            m_LastMoveVector = movement;
            // Always false here; Unity returns whether the axis event data was used.
            return false;
        }

        private static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        // Returns the object under the tap that takes drags, if any.
        private GameObject ProcessTap(Vector2 position)
        {
            PointerEventData pointer = new PointerEventData(eventSystem);
            pointer.position = position;
            List<RaycastResult> hits = new List<RaycastResult>();
            eventSystem.RaycastAll(pointer, hits);
            GameObject hit = hits.Count > 0 ? hits[0].gameObject : null;
            for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, pointer, ExecuteEvents.pointerEnterHandler);
            }
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(hit) != eventSystem.currentSelectedGameObject)
            {
                eventSystem.SetSelectedGameObject(null, pointer);
            }
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(hit, pointer, ExecuteEvents.pointerDownHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            if (pressed == null)
            {
                pressed = clickHandler;
            }
            if (pressed != null && pressed == clickHandler)
            {
                // The click is sent on the frame the touch goes down, and no pointer-up is ever
                // sent; Unity sends pointer-up and the click when the touch is released.
                ExecuteEvents.Execute(pressed, pointer, ExecuteEvents.pointerClickHandler);
            }
            return ExecuteEvents.GetEventHandler<IDragHandler>(hit);
        }
    }
}
