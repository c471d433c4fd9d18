// Stand-in for part of Unity's uGUI package (UnityEngine.UI, UnityEngine.EventSystems), written for this project; not Unity's code.
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;

        public virtual Color color
        {
            get => graphicColor;
            set => graphicColor = value;
        }

        /// <summary>The object's transform when it is a RectTransform; null otherwise.</summary>
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        // No font is laid out: every character is taken as half the default font size (14) wide.
        const float CharWidth = 14 * 0.5f;

        string content = "";

        public virtual string text
        {
            get => content;
            set => content = value ?? "";
        }

        public virtual float preferredWidth => content.Length * CharWidth;
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        /// <summary>Kept within 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Selectable : UIBehaviour
    {
    }

    public class Slider : Selectable
    {
        float sliderValue;

        /// <summary>Kept within the default range 0..1, as in Unity.</summary>
        public virtual float value
        {
            get => sliderValue;
            set => sliderValue = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
