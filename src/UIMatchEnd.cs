/*
 * Hides its object at Start, shows it when the match ends and hides it again on match reset.
 */
using UnityEngine;

namespace WeldeMex
{
    public class UIMatchEnd : MonoBehaviour
    {
        void Start()
        {
            // Deactivating does not stop the rest of Start, and the handlers are still invoked
            // while the object is inactive.
            gameObject.SetActive(false);
            MonoSingleton<MatchController>.I.onEndMatch += HandleEndMatch;
            MonoSingleton<MatchController>.I.onResetMatch += HandleResetMatch;
        }

        void HandleResetMatch()
        {
            gameObject.SetActive(false);
        }

        void HandleEndMatch()
        {
            gameObject.SetActive(true);
        }
    }
}
