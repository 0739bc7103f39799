/*
 * An empty MonoBehaviour: it adds nothing beyond its presence on a GameObject.
 */
using UnityEngine;

namespace WeldeMex {
public class Arena : MonoBehaviour {
}
}
