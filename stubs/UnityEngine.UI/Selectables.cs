// Stand-in for the engine's UI library (UnityEngine.UI): selectable controls and their navigation.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public bool wrapAround;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        public Navigation navigation = Navigation.defaultNavigation;
        public Graphic targetGraphic;
        public bool isPointerInside { get; private set; }
        public bool hasSelection { get; private set; }

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>Interactable and not under a CanvasGroup that blocks interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Only the flag changes; Unity's Selectable also runs its transition on targetGraphic here
        /// and in the pointer handlers below.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable s = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: s = FindSelectableOnUp(); break;
                case MoveDirection.Down: s = FindSelectableOnDown(); break;
                case MoveDirection.Left: s = FindSelectableOnLeft(); break;
                case MoveDirection.Right: s = FindSelectableOnRight(); break;
            }
            if (s && s.IsActive() && eventData.eventSystem) eventData.eventSystem.SetSelectedGameObject(s.gameObject, eventData);
        }

        /// <summary>
        /// Directions stay fixed screen axes, where Unity first rotates them by the transform's
        /// rotation.
        /// </summary>
        public virtual Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Navigation.Mode.Vertical, new Vector2(0, 1));
        public virtual Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Navigation.Mode.Vertical, new Vector2(0, -1));
        public virtual Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, new Vector2(-1, 0));
        public virtual Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Navigation.Mode.Horizontal, new Vector2(1, 0));

        Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector2 dir)
        {
            if (navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((navigation.mode & axis) == 0) return null;
            return FindSelectable(dir);
        }

        /// <summary>Nearest active, interactable selectable lying in the direction, favouring those in line;
        /// with wrapAround, the farthest one the other way when none lies ahead.</summary>
        public Selectable FindSelectable(Vector2 dir)
        {
            Vector2 here = NavPosition(transform);
            Selectable best = null, far = null;
            float bestScore = 0f, farDist = 0f;
            foreach (Selectable s in FindObjectsOfType<Selectable>())
            {
                if (s == this || !s.IsActive() || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                // Distances run between NavPosition points, where Unity measures from the edge of
                // this control's rect.
                Vector2 d = NavPosition(s.transform) - here;
                float along = Vector2.Dot(dir, d);
                if (along > 0f)
                {
                    float score = along / d.sqrMagnitude;
                    if (score > bestScore) { bestScore = score; best = s; }
                }
                else if (along < 0f && -along > farDist) { farDist = -along; far = s; }
            }
            return best ? best : navigation.wrapAround ? far : null;
        }

        /// <summary>Screen position for navigation: a child of a layout group sits at its cell, otherwise at its transform.</summary>
        public static Vector2 NavPosition(Transform t)
        {
            Transform p = t.parent;
            LayoutGroup g = p ? p.GetComponent<LayoutGroup>() : null;
            if (!g || !g.enabled) return t.position;
            int index = 0;
            for (int i = 0; i < p.childCount; i++)
            {
                Transform c = p.GetChild(i);
                if (c == t) break;
                LayoutElement le = c.GetComponent<LayoutElement>();
                if (c.gameObject.activeSelf && !(le && le.ignoreLayout)) index++;
            }
            return NavPosition(p) + g.CellOffset(index);
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }

        /// <summary>
        /// Any pointer button presses the button here, where Unity's Button reacts to the left
        /// button only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // The check graphic is switched on and off, where Unity fades its alpha. There is
                // no toggle group, and any pointer button flips the toggle.
                if (graphic) graphic.enabled = value;
                onValueChanged.Invoke(value);
            }
        }

        void Flip() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) => Flip();
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;

        public virtual float value
        {
            get => wholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get => maxValue == minValue ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        /// <summary>Left and right change the value by a tenth of the range (1 for whole numbers); up and down navigate.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            bool horizontal = eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right;
            // Left and right always step the value, where Unity steps it only when nothing is
            // selectable on that side and follows the slider's direction setting.
            if (!horizontal || !IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            float step = wholeNumbers ? 1f : (maxValue - minValue) * 0.1f;
            value += eventData.moveDir == MoveDirection.Right ? step : -step;
        }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1f;

        /// <summary>
        /// The drag handlers do nothing and the normalized positions are plain fields, so content
        /// never scrolls as it does in Unity.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
