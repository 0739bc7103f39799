using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Copies of one prefab kept under this object for reuse. A copy is free while it is inactive:
    /// Take hands one out (still inactive, for the caller to place and activate) and the user frees
    /// it again by deactivating it. The pool grows when every copy is busy.
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        public GameObject prefab;

        private List<GameObject> instances = new List<GameObject>();

        public void Initialise(int size)
        {
            for (int i = 0; i < size; i++)
            {
                instances.Add(CreateInstance());
            }
        }

        /// <summary>
        /// A free copy, moved back under the pool and placed as the prefab is (as a new copy would
        /// be). Copies destroyed with whatever they were attached to are dropped.
        /// </summary>
        public GameObject Take()
        {
            instances.RemoveAll(instance => instance == null);
            GameObject taken = instances.Find(instance => !instance.activeSelf);
            if (taken == null)
            {
                taken = CreateInstance();
                instances.Add(taken);
            }
            taken.transform.SetParent(transform, false);
            taken.transform.localPosition = prefab.transform.localPosition;
            taken.transform.localRotation = prefab.transform.localRotation;
            taken.transform.localScale = prefab.transform.localScale;
            return taken;
        }

        /// <summary>
        /// Deactivates every copy and puts it back under the pool.
        /// </summary>
        public void FreeAll()
        {
            instances.RemoveAll(instance => instance == null);
            foreach (GameObject instance in instances)
            {
                instance.SetActive(false);
                instance.transform.SetParent(transform, false);
            }
        }

        private GameObject CreateInstance()
        {
            GameObject instance = Instantiate(prefab, transform);
            instance.SetActive(false);
            return instance;
        }
    }
}
