// Stand-in for Unity's UI library (UnityEngine.UI) and audio mixer (UnityEngine.Audio); nothing is drawn or heard.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        private float _value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// Unlike Unity's Slider, which clamps the value to minValue..maxValue (0..1 by default),
        /// this stub keeps any value, so settings such as -20 stay as set.
        /// </summary>
        public float value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Holds its exposed values by name; only those can be set.
    /// </summary>
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);

        public bool SetFloat(string name, float value)
        {
            if (!values.ContainsKey(name)) return false;
            values[name] = value;
            return true;
        }
    }
}
