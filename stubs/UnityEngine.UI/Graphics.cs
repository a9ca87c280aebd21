// Stand-in for the engine's UI library (UnityEngine.UI): canvas, graphics, text and layout components.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        /// <summary>True when the screen would show this graphic: active, enabled, not faded out by
        /// its colour or a CanvasGroup, under no disabled Canvas and no zero scale.</summary>
        public bool IsShown()
        {
            if (!IsActive() || color.a <= 0f) return false;
            bool groups = true;
            for (Transform t = transform; t; t = t.parent)
            {
                if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
                Canvas c = t.GetComponent<Canvas>();
                if (c && !c.enabled) return false;
                CanvasGroup g = groups ? t.GetComponent<CanvasGroup>() : null;
                if (g && g.enabled)
                {
                    if (g.alpha <= 0f) return false;
                    if (g.ignoreParentGroups) groups = false;
                }
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic, IScreenText
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        public string ScreenText => IsShown() && !string.IsNullOrEmpty(text) ? text : null;
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
    }

    /// <summary>Layout groups only order their children for automatic navigation (see Selectable).</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// No layout group here moves or sizes its children; the offsets assume a fixed 100-unit
        /// cell and ignore spacing and padding, unlike Unity's groups, which lay out child
        /// RectTransforms.
        /// </summary>
        public abstract Vector2 CellOffset(int index);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override Vector2 CellOffset(int index) => new Vector2(index * 100f, 0f);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override Vector2 CellOffset(int index) => new Vector2(0f, -index * 100f);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public int constraintCount = 1;
        public override Vector2 CellOffset(int index)
        {
            // Columns always come from constraintCount here, whereas Unity's grid uses it only
            // under a fixed row or column constraint and defaults it to 2.
            int n = Mathf.Max(1, constraintCount);
            return new Vector2(index % n * 100f, -(index / n) * 100f);
        }
    }

    public class ContentSizeFitter : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }
}
