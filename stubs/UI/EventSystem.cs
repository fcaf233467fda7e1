// Plain stand-in for the engine that lets the scripts run, written for this project.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }

    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }

    public class BaseEventData
    {
        protected readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> _systems = new List<EventSystem>();

        static EventSystem() { EngineLoop.Resetting += () => _systems.Clear(); }

        public static EventSystem current => _systems.Find(s => s != null && s.enabled && s.gameObject.activeInHierarchy);

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable()
        {
            if (!_systems.Contains(this)) _systems.Add(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (currentSelectedGameObject == selected) return;
            currentSelectedGameObject = selected;
            // No deselect event reaches the previous selection here, unlike Unity, which sends
            // OnDeselect to it before selecting the new object.
            ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.selectHandler);
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static readonly EventFunction<ISubmitHandler> submitHandler = (h, e) => h.OnSubmit(e);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, e) => h.OnSelect(e);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
        {
            if (target == null) return false;
            bool any = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.enabled && c.gameObject.activeInHierarchy))
                {
                    functor(handler, eventData);
                    any = true;
                }
            }
            return any;
        }
    }
}
