using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Marks its GameObject for the editor's hierarchy view: while highlight is on, the object's
    /// row is drawn in color. Attack adds one to the part being played.
    /// </summary>
    public class HierarchyHighlighterComponent : MonoBehaviour
    {
        public bool highlight;
        public Color color;
    }
}
