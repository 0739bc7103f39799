using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// One live instance per type, reachable through I. The first instance stays: a later one
    /// (say the GameController of an arena scene when the kept one arrives from the menu) destroys
    /// its own GameObject and is never initialised. I is null while no instance lives.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T I
        {
            get
            {
                // Unity's == sees a destroyed instance as null.
                return instance != null ? instance : null;
            }
        }

        private void Awake()
        {
            if (I != null && I != this)
            {
                // Deactivated too, so neither the duplicate nor its children start before it is gone.
                gameObject.SetActive(false);
                Destroy(gameObject);
                return;
            }

            instance = (T)this;
            Initialise();
        }

        /// <summary>
        /// Runs once, from Awake of the instance that becomes I.
        /// </summary>
        protected virtual void Initialise()
        {
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }
    }
}
