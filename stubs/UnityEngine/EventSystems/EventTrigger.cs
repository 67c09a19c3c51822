// Plain stand-in for the Unity engine: EventTrigger, which passes its object's UI events to the callbacks wired in the inspector (the drag's begin and end).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        BeginDrag = 13,
        EndDrag = 15
    }

    /// <summary>
    /// Only begin-drag and end-drag reach the entries here; Unity's EventTrigger forwards every
    /// EventTriggerType to its entries.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.BeginDrag;
            public TriggerEvent callback = new TriggerEvent();
        }

        private readonly List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get { return m_Delegates; } }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates)
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.BeginDrag, eventData);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.EndDrag, eventData);
        }
    }
}
