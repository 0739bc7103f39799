using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    /// <summary>
    /// A UI element drawn in one colour: SetColor tints every Graphic (Image, Text...) on it and
    /// below it.
    /// </summary>
    public class UIColored : MonoBehaviour {
        public void SetColor(Color color) {
            foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true)) {
                graphic.color = color;
            }
        }
    }
}
