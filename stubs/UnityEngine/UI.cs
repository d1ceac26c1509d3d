// Stand-in for Unity's UnityEngine.UI (Text, Image, Slider, Button, GridLayoutGroup): state only, nothing is drawn (engine not available here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        // Clamped to [0, 1]; onValueChanged fires only on a change.
        public float value
        {
            get => m_Value;
            // This stub has no minValue, maxValue or wholeNumbers, so the range cannot be changed
            // as it can in Unity.
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != m_Value)
                {
                    m_Value = v;
                    m_OnValueChanged.Invoke(v);
                }
            }
        }

        public SliderEvent onValueChanged => m_OnValueChanged;
    }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// The cell size is stored only, and children are never arranged, unlike Unity, where the
        /// group positions its child elements.
        /// </summary>
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);

        public Vector2 cellSize
        {
            get => m_CellSize;
            set => m_CellSize = value;
        }
    }
}
