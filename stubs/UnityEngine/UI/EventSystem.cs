// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem) (engine stand-in; see DESIGN.md).
// No pointer raycasts here: the host taps buttons by name (StandIn.Host.Tap).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] private int m_DragThreshold = 10;

        /// <summary>
        /// Read-only here; in Unity, assigning current moves that one to the front.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
        }

        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }

        protected override void OnEnable()
        {
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
        }
    }
}
