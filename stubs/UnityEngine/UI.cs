// Stand-in for the Unity engine (not Unity's code): the UI components that src/ calls.
using System;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        float current;

        /// <summary>Kept within 0 and 1.</summary>
        public float value { get => current; set => current = Math.Clamp(value, 0f, 1f); }
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Material material = new Material();
    }
}
