/*
 * An empty MonoBehaviour: it adds nothing beyond its presence on a GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex {
public class CameraFocus : MonoBehaviour {
}
}
