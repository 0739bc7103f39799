/*
 * Loads the current match arena every time this object is enabled.
 */
using UnityEngine;

namespace WeldeMex.UI {
public class UILoadArena : MonoBehaviour {

    private void OnEnable() {
        GameController.I.LoadCurrentMatchArena();
    }
}
}
