using UnityEngine;

namespace WeldeMex
{
    public static class ColorHelper
    {
        /// <summary>
        /// Wraps the text in a rich-text colour tag, e.g. "&lt;color=#FF8000&gt;text&lt;/color&gt;"
        /// (alpha left out).
        /// </summary>
        public static string TagWithHTMLColor(this string text, Color color)
        {
            Color32 color32 = color;
            return "<color=#" + color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2") + ">" + text + "</color>";
        }
    }
}
