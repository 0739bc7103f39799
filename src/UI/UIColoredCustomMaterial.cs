/*
 * Gives every child Image one shared runtime copy of the first image's material, so one SetColor
 * call tints all of them without touching the material asset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UIColoredCustomMaterial : MonoBehaviour {
    #region private variables
    private Image[] images;
    private Material material;
    private bool initialised;
    #endregion

    #region initialisation
    private void Initialise () {
        if (initialised) {
            return;
        }
        initialised = true;

        images = GetComponentsInChildren<Image>();
        if (images.Length > 0) {
            material = new Material(images[0].material);
            material.name = material + "_RUNTIME";
            foreach (var image in images) {
                image.material = material;
            }
        }
    }
    #endregion

    #region public API
    public void SetColor (Color color) {
        // Setup runs on the first SetColor only. Images added as children after that do not get
        // the shared material.
        Initialise();
        material.SetColor("_Color", color);
    }
    #endregion
}
}
