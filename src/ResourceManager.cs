using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Loads resources of one type through Resources and keeps what it loaded. A name can have
    /// numbered variations: LoadClips("X/X-Jump") gathers "X/X-Jump" itself, then "X/X-Jump_1",
    /// "X/X-Jump_2"... up to the first number that is missing.
    /// </summary>
    public abstract class ResourceManager<T> : MonoBehaviour where T : Object
    {
        protected Dictionary<string, T> loadedResourcesCache = new Dictionary<string, T>();
        protected Dictionary<string, T[]> loadedResourcesVariationsCache = new Dictionary<string, T[]>();

        /// <summary>
        /// The resource at this path, or null when there is none.
        /// </summary>
        public T LoadClip(string path)
        {
            T resource;
            if (loadedResourcesCache.TryGetValue(path, out resource))
            {
                return resource;
            }
            resource = Resources.Load<T>(path);
            if (resource != null)
            {
                loadedResourcesCache[path] = resource;
            }
            return resource;
        }

        /// <summary>
        /// All variations of this path, the plain one first; an empty array when there are none.
        /// </summary>
        public T[] LoadClips(string path)
        {
            T[] variations;
            if (loadedResourcesVariationsCache.TryGetValue(path, out variations))
            {
                return variations;
            }
            var found = new List<T>();
            T plain = Resources.Load<T>(path);
            if (plain != null)
            {
                found.Add(plain);
            }
            for (int i = 1; ; i++)
            {
                T variation = Resources.Load<T>(path + "_" + i);
                if (variation == null)
                {
                    break;
                }
                found.Add(variation);
            }
            variations = found.ToArray();
            loadedResourcesVariationsCache[path] = variations;
            return variations;
        }

        /// <summary>
        /// Loads ahead what the manager will need; nothing by default.
        /// </summary>
        public virtual void PreloadResources()
        {
        }

        /// <summary>
        /// Forgets everything loaded, so later requests load again.
        /// </summary>
        public void UnloadCachedResources()
        {
            loadedResourcesCache.Clear();
            loadedResourcesVariationsCache.Clear();
        }
    }
}
