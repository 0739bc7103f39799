using UnityEngine;

namespace WeldeMex
{
    public partial class GameController
    {
        /// <summary>
        /// The scene's object of this type when there is one, else a new instance of the prefab
        /// under this Resources name.
        /// </summary>
        private T FindOrLoadPrefab<T>(string prefabName) where T : Component
        {
            T found = FindObjectOfType<T>();
            if (found != null)
            {
                return found;
            }
            return Instantiate(Resources.Load<T>(prefabName));
        }
    }
}
