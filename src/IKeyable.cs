using System.Collections.Generic;

namespace WeldeMex
{
    public interface IKeyable
    {
        string GetKey();
    }

    /// <summary>
    /// A serialized list looked up by each entry's key. LoadCache builds the lookup; an entry whose
    /// key repeats an earlier one replaces it.
    /// </summary>
    [System.Serializable]
    public class MappingList<T> where T : IKeyable
    {
        public List<T> list = new List<T>();

        private Dictionary<string, T> cache;

        public void LoadCache()
        {
            cache = new Dictionary<string, T>();
            foreach (T mapping in list)
            {
                cache[mapping.GetKey()] = mapping;
            }
        }

        /// <summary>
        /// Builds the lookup on first use. Returns null when no entry has this key.
        /// </summary>
        public T GetMapping(string key)
        {
            if (cache == null)
                LoadCache();
            T mapping;
            cache.TryGetValue(key, out mapping);
            return mapping;
        }
    }
}
