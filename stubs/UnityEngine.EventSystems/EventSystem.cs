// Stand-in for the engine's UI event system (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = null; this.eventSystem = eventSystem; }
        public EventSystem eventSystem;
        public object currentInputModule;
        public GameObject selectedObject => eventSystem ? eventSystem.currentSelectedGameObject : null;
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter, pointerPress;
        public Vector2 position;
        public int clickCount = 1;
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 moveVector;
        public MoveDirection moveDir;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => this && enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Sends an event to every enabled component of an object implementing T.</summary>
    public static class ExecuteEvents
    {
        public static bool Execute<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> functor) where T : IEventSystemHandler
        {
            if (!target) return false;
            bool any = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T h) || !c) continue;
                if (c is Behaviour b && !(b.enabled && b.gameObject.activeInHierarchy)) continue;
                try { functor(h, data); } catch (Exception e) { Debug.LogException(e); }
                any = true;
            }
            return any;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        static EventSystem s_Current;
        public static EventSystem current
        {
            get => s_Current ? s_Current : null;
            // Accepts any system, whereas Unity logs an error unless the system is enabled and
            // moves it to the front of its list.
            set => s_Current = value;
        }

        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        GameObject m_Selected;
        public GameObject currentSelectedGameObject => m_Selected ? m_Selected : null;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            s_Systems.RemoveAll(s => s == this || !s);
            s_Systems.Add(this);
            // Every newly enabled system becomes current here; in Unity current stays the first
            // system enabled unless it is set.
            s_Current = this;
            Host.SelectedName = UIInput.SelectedPath;
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            s_Systems.RemoveAll(s => !s);
            if (s_Current == this) s_Current = s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null;
        }

        protected virtual void Start()
        {
            if (firstSelectedGameObject && !currentSelectedGameObject) SetSelectedGameObject(firstSelectedGameObject);
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + (selected ? selected.name : "null") + " while already selecting an object."); return; }
            if (selected == m_Selected && (selected || !m_Selected)) return;
            alreadySelecting = true;
            ExecuteEvents.Execute<IDeselectHandler>(m_Selected, pointer, (h, d) => h.OnDeselect(d));
            m_Selected = selected;
            ExecuteEvents.Execute<ISelectHandler>(m_Selected, pointer, (h, d) => h.OnSelect(d));
            alreadySelecting = false;
        }
    }

    /// <summary>
    /// Both modules are empty and read no device, so navigation, submit and clicks reach the UI
    /// only through UIInput.
    /// </summary>
    public class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// Pointer down and up, drag, drop, scroll and update-selected entries never run, since this
    /// trigger implements no handlers for them, unlike Unity's EventTrigger.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISelectHandler,
        IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ?? (m_Delegates = new List<Entry>()); set => m_Delegates = value; }

        void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }

        public virtual void OnPointerEnter(PointerEventData d) => Run(EventTriggerType.PointerEnter, d);
        public virtual void OnPointerExit(PointerEventData d) => Run(EventTriggerType.PointerExit, d);
        public virtual void OnPointerClick(PointerEventData d) => Run(EventTriggerType.PointerClick, d);
        public virtual void OnSelect(BaseEventData d) => Run(EventTriggerType.Select, d);
        public virtual void OnDeselect(BaseEventData d) => Run(EventTriggerType.Deselect, d);
        public virtual void OnMove(AxisEventData d) => Run(EventTriggerType.Move, d);
        public virtual void OnSubmit(BaseEventData d) => Run(EventTriggerType.Submit, d);
        public virtual void OnCancel(BaseEventData d) => Run(EventTriggerType.Cancel, d);
    }

    /// <summary>Input the host feeds to the UI: submit, move, click and hover, acting on EventSystem.current.</summary>
    public static class UIInput
    {
        static GameObject s_Hovered;

        public static string SelectedPath()
        {
            GameObject g = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
            return g ? Host.PathOf(g) : null;
        }

        public static void Submit()
        {
            EventSystem es = EventSystem.current;
            if (!es || !es.sendNavigationEvents) return;
            GameObject g = es.currentSelectedGameObject;
            if (g && g.activeInHierarchy) ExecuteEvents.Execute<ISubmitHandler>(g, new BaseEventData(es), (h, d) => h.OnSubmit(d));
        }

        public static void Move(int dx, int dy)
        {
            EventSystem es = EventSystem.current;
            if (!es || !es.sendNavigationEvents || (dx == 0 && dy == 0)) return;
            GameObject g = es.currentSelectedGameObject;
            if (!g)
            {
                if (es.firstSelectedGameObject && es.firstSelectedGameObject.activeInHierarchy) es.SetSelectedGameObject(es.firstSelectedGameObject);
                return;
            }
            var data = new AxisEventData(es)
            {
                moveVector = new Vector2(dx, dy),
                moveDir = dx < 0 ? MoveDirection.Left : dx > 0 ? MoveDirection.Right : dy > 0 ? MoveDirection.Up : MoveDirection.Down
            };
            ExecuteEvents.Execute<IMoveHandler>(g, data, (h, d) => h.OnMove((AxisEventData)d));
        }

        public static GameObject Find(string name)
        {
            GameObject g = GameObject.Find(name);
            if (g) return g;
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
                if (t.gameObject.activeInHierarchy && (t.name == name || Host.PathOf(t.gameObject) == name || Host.PathOf(t.gameObject).EndsWith("/" + name))) return t.gameObject;
            return null;
        }

        // The pointer passes over an object whose Selectable is not interactable.
        public static bool Clickable(string name)
        {
            GameObject g = Find(name);
            Selectable s = g ? g.GetComponent<Selectable>() : null;
            return g && (!s || s.IsInteractable());
        }

        public static void Click(string name)
        {
            EventSystem es = EventSystem.current;
            GameObject g = Find(name);
            if (!Clickable(name)) { Debug.Log("click: no active, interactable object named " + name); return; }
            Hover(name);
            if (es) es.SetSelectedGameObject(g);
            ExecuteEvents.Execute<ISubmitHandler>(g, new BaseEventData(es), (h, d) => h.OnSubmit(d));
            var p = new PointerEventData(es) { pointerPress = g, pointerEnter = g };
            ExecuteEvents.Execute<IPointerClickHandler>(g, p, (h, d) => { if (!(h is Button)) h.OnPointerClick((PointerEventData)d); });
        }

        public static void Hover(string name)
        {
            EventSystem es = EventSystem.current;
            GameObject g = Find(name);
            if (g == s_Hovered && g) return;
            GameObject old = s_Hovered;
            s_Hovered = g;
            var p = new PointerEventData(es) { pointerEnter = g };
            if (old) ExecuteEvents.Execute<IPointerExitHandler>(old, p, (h, d) => h.OnPointerExit((PointerEventData)d));
            if (g) ExecuteEvents.Execute<IPointerEnterHandler>(g, p, (h, d) => h.OnPointerEnter((PointerEventData)d));
        }
    }
}
