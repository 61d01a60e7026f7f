// Stand-in for the engine's UI parts: buttons, toggles, texts and images.
using System;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        internal event Action Clicked;

        internal void Click() => Engine.Raise(Clicked);
    }

    /// <summary>Setting isOn to a new value raises its value-changed listeners.</summary>
    public class Toggle : Selectable
    {
        private bool _isOn;

        internal event Action<bool> ValueChanged;

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                Engine.Raise(ValueChanged, value);
            }
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// This stub stores any value as given, unlike Unity, which clamps fillAmount to the range
        /// 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }
}
