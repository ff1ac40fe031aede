// Stand-in for the engine's UI kit: widgets keep their values and raise their events; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>
        /// An unset material reads as null in this stub, unlike Unity, whose getter falls back to
        /// the graphic's default material.
        /// </summary>
        public Material material { get => m_Material; set => m_Material = value; }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick ?? (m_OnClick = new ButtonClickedEvent());
            set => m_OnClick = value;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent());
            set => m_OnValueChanged = value;
        }

        public float maxValue { get => m_MaxValue; set => m_MaxValue = value; }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Math.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        [SerializeField] private float m_VerticalNormalizedPosition;
        [SerializeField] private float m_HorizontalNormalizedPosition;

        /// <summary>
        /// Both positions are only stored here, unlike Unity, which derives them from content and
        /// viewport bounds and moves the content when set.
        /// </summary>
        public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = value; }
        public float horizontalNormalizedPosition { get => m_HorizontalNormalizedPosition; set => m_HorizontalNormalizedPosition = value; }
    }
}
