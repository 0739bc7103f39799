/*
 * Base for every menu that UIManager switches between. Showing activates the GameObject and then
 * calls OnAppear. Hiding calls OnDisappear, then deactivates either at once (ForceHiding) or later
 * (StartHiding followed by CompleteHiding), so a transition can play in between.
 */
using System.Collections;
using UnityEngine;

namespace WeldeMex.UI {
    public class UIMenu : MonoBehaviour {
        public UIMenuType Type;
        public bool IsModal;

        public void ForceHiding() {
            this.OnDisappear();
            this.gameObject.SetActive(false);
        }

        public void StartHiding() {
            this.OnDisappear();
        }

        public void CompleteHiding() {
            this.gameObject.SetActive(false);
        }

        public void StartShowing() {
            this.gameObject.SetActive(true);
            this.OnAppear();
        }

        protected virtual void OnAppear() {
        }

        protected virtual void OnDisappear() {
        }

        public IEnumerator ShowCO() {
            this.StartShowing();
            yield return null;
        }

    }
}
