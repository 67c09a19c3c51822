// Plain stand-in for the Unity engine: EventSystem, which holds the UI selection and runs its input module each frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        private GameObject m_FirstSelected;
        private bool m_sendNavigationEvents = true;
        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private BaseInputModule m_CurrentInputModule;
        [System.NonSerialized] private bool m_SelectionGuard;

        static EventSystem()
        {
            EngineHooks.Reset += () => s_EventSystems.Clear();
        }

        public EventSystem()
        {
            EngineHooks.SelectedObject = () => current != null ? current.currentSelectedGameObject : null;
        }

        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(es => es.IsDestroyed);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        /// <summary>
        /// Leaves hits in raycaster order, last live raycaster first, without the sorting Unity
        /// applies to put the topmost, nearest hit first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<BaseRaycaster> raycasters = new List<BaseRaycaster>(Object.AllLive<BaseRaycaster>());
            for (int i = raycasters.Count - 1; i >= 0; i--)
            {
                if (raycasters[i].IsActive())
                {
                    raycasters[i].Raycast(eventData, raycastResults);
                }
            }
        }

        /// <summary>
        /// Moves this system to the front, so the most recently enabled one becomes current; Unity
        /// appends instead, which leaves the earliest enabled system current.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Remove(this);
            s_EventSystems.Insert(0, this);
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_CurrentSelected == null && m_FirstSelected != null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            BaseInputModule chosen = null;
            BaseInputModule firstActive = null;
            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
            {
                if (!module.IsActive())
                {
                    continue;
                }
                if (firstActive == null)
                {
                    firstActive = module;
                }
                if (module.ShouldActivateModule())
                {
                    chosen = module;
                    break;
                }
            }
            if (chosen == null)
            {
                chosen = m_CurrentInputModule != null && m_CurrentInputModule.IsActive() ? m_CurrentInputModule : firstActive;
            }
            if (chosen != m_CurrentInputModule)
            {
                if (m_CurrentInputModule != null)
                {
                    m_CurrentInputModule.DeactivateModule();
                }
                m_CurrentInputModule = chosen;
                if (chosen != null)
                {
                    chosen.ActivateModule();
                }
                return;
            }
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.Process();
            }
        }
    }
}
