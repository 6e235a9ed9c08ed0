// Stand-in for Unity UI (UnityEngine.UI): the components hold the state the game scripts set and read; nothing is
// drawn and no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = new Color { r = 1f, g = 1f, b = 1f, a = 1f };
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public void Select() { }
    }

    public class Button : Selectable
    {
    }

    // value stays within [minValue, maxValue], as Unity's Slider keeps it.
    public class Slider : Selectable
    {
        float min, max = 1f, current;

        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }

    public class LayoutGroup : UIBehaviour
    {
        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class HorizontalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup { }

    public class ContentSizeFitter : UIBehaviour
    {
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }
}
