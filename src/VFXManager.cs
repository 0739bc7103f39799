/*
 * Supplies visual-effect clips and pooled instances of them. PreloadResources must run first: it
 * creates the pool dictionary, then warms a pool for each VFX that each playing character's
 * attacks can use and for every clip in the Custom and Dummy folders. Pools are keyed by clip
 * name, and FreeAll is called on each of them when a match exits. The Get methods resolve clips
 * along fallback chains of resource paths, mostly ending in the Dummy folder. They return null or
 * an empty array when nothing is found and log only when verbose is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    public class VFXManager : ResourceManager<VfxClip>
    {
        public bool verbose;

        /// <summary>
        /// Maps a clip's name to the GameObjectPool component added to this GameObject for it; each
        /// PreloadResources call builds it anew.
        /// </summary>
        protected Dictionary<string, GameObjectPool> poolsDictionary;

        public VFXManager()
        {
        }

        private void Start()
        {
            MonoSingleton<GameController>.I.onMatchExitingEnd += HandleMatchExiting;
        }

        private void HandleMatchExiting()
        {
            foreach (GameObjectPool pool in poolsDictionary.Values)
            {
                // Every pool gets FreeAll, including pools that TakeFromPool created on demand.
                pool.FreeAll();
            }
        }

        public override void PreloadResources()
        {
            poolsDictionary = new Dictionary<string, GameObjectPool>();
            // Only characters of players who are playing are preloaded, so their character choices
            // must already be set.
            foreach (PlayerConfig playerConfig in MonoSingleton<GameController>.I.ConnectionsManager.GetAllPlayingPlayerConfigs())
            {
                PreloadCharacter(playerConfig.chosenCharacter);
                if (verbose)
                {
                    // The count adds the base class's two caches, so it grows as each character's
                    // clips are loaded.
                    Debug.Log("After " + playerConfig.chosenCharacter.name + ": " + (loadedResourcesCache.Count + loadedResourcesVariationsCache.Count));
                }
            }
            PreloadAllClips("Custom");
            PreloadAllClips("Dummy");
            if (verbose)
            {
                Debug.Log("Total preloaded VFX resources: " + (loadedResourcesCache.Count + loadedResourcesVariationsCache.Count));
            }
        }

        private void PreloadAllClips(string folder)
        {
            // Loads every VfxClip under the folder, not only the clips a character references.
            VfxClip[] clips = Resources.LoadAll<VfxClip>(folder);
            for (int i = 0; i < clips.Length; i++)
            {
                PreloadClip(clips[i]);
            }
        }

        private void PreloadCharacter(CharacterConfig cConfig)
        {
            if (verbose)
            {
                Debug.Log("Preloading char " + cConfig.name);
            }
            foreach (Attack attack in cConfig.actorConfig.availableAttacks)
            {
                // GetComponentsInChildren includes components on the attack's own GameObject, so a
                // part on the root is preloaded as well.
                foreach (AttackPart attackPart in attack.GetComponentsInChildren<AttackPart>())
                {
                    foreach (VfxClip prefab in GetAttackPartVFXs(cConfig, attackPart))
                    {
                        PreloadClip(prefab);
                    }
                }
            }
            // The ultimate attack is optional; when set, its parts are preloaded the same way.
            if (cConfig.ultimateAttack != null)
            {
                foreach (AttackPart ultimatePart in cConfig.ultimateAttack.GetComponentsInChildren<AttackPart>())
                {
                    foreach (VfxClip ultimatePrefab in GetAttackPartVFXs(cConfig, ultimatePart))
                    {
                        PreloadClip(ultimatePrefab);
                    }
                }
            }
        }

        private void PreloadClip(VfxClip vfxPrefab)
        {
            // Logs whether or not verbose is set.
            Debug.Log("PRELOADING " + vfxPrefab.name);
            GeneratePool(vfxPrefab);
            // Takes one instance, activates it and hands it to AutoDestroy, so each effect is
            // instantiated and run once while loading.
            GameObject pooledObject = TakeFromPool(vfxPrefab);
            pooledObject.SetActive(true);
            pooledObject.GetComponent<VfxClip>().AutoDestroy();
        }

        /// <summary>
        /// Adds a GameObjectPool component with an initial size of 5, once per name; a second call
        /// for the same name keeps the pool it has.
        /// </summary>
        private void GeneratePool(VfxClip vfxClip)
        {
            if (poolsDictionary.ContainsKey(vfxClip.name))
            {
                return;
            }
            GameObjectPool gameObjectPool = base.gameObject.AddComponent<GameObjectPool>();
            gameObjectPool.prefab = vfxClip.gameObject;
            gameObjectPool.Initialise(5);
            poolsDictionary[vfxClip.name] = gameObjectPool;
        }

        public GameObject TakeFromPool(VfxClip vfxPrefab)
        {
            // A clip that missed preloading still works: a pool is created on the spot, with a
            // warning whether or not verbose is set.
            if (!poolsDictionary.ContainsKey(vfxPrefab.name))
            {
                Debug.LogWarning("Prefab " + vfxPrefab.name + " WAS NOT PRELOADED!");
                GeneratePool(vfxPrefab);
            }
            // The lookup is by name, so a different prefab that shares a pooled clip's name gets
            // instances of the first prefab.
            return poolsDictionary[vfxPrefab.name].Take();
        }

        public VfxClip GetNamed(string folder, string key)
        {
            // folder doubles as the group name: GetNamed("Custom", "Spark") loads
            // Custom/Custom-Spark, the same as GetCustom("Spark").
            VfxClip vfxClip = LoadClip(this.GetPath(folder, key));
            if (vfxClip == null && verbose)
            {
                Debug.LogWarning("No " + folder + " VFX for " + key);
            }
            return vfxClip;
        }

        public VfxClip GetCustom(string key)
        {
            VfxClip vfxClip = LoadClip(this.GetPath("Custom", key));
            if (vfxClip == null && verbose)
            {
                Debug.LogWarning("No Custom VFX for " + key);
            }
            return vfxClip;
        }

        public VfxClip GetCharacterVFX(CharacterConfig cCfg, FeedbackType type)
        {
            // Looks in the character's folder first, then in Dummy for the same feedback type.
            VfxClip vfxClip = LoadClip(this.GetPath(cCfg.codeName, type.ToString()));
            if (vfxClip == null)
            {
                vfxClip = LoadClip(this.GetPath("Dummy", type.ToString()));
            }
            if (vfxClip == null && verbose)
            {
                Debug.LogWarning("No Hurt VFX for " + cCfg.codeName + " and " + type);
            }
            return vfxClip;
        }

        public VfxClip GetHurtVFX(AttackDamageType damageType, AttackStrength strength)
        {
            // Three tries, each with <Strength>-Hurt: the given damage type, then Standard, then
            // Dummy.
            VfxClip vfxClip = LoadClip(this.GetPath(damageType.ToString(), strength + "-Hurt"));
            if (vfxClip == null)
            {
                vfxClip = LoadClip(this.GetPath(AttackDamageType.Standard.ToString(), strength + "-Hurt"));
            }
            if (vfxClip == null)
            {
                vfxClip = LoadClip(this.GetPath("Dummy", strength + "-Hurt"));
            }
            if (vfxClip == null && verbose)
            {
                Debug.LogWarning("No Hurt VFX for " + damageType + " and " + strength);
            }
            return vfxClip;
        }

        public VfxClip GetAttackSpecialVFX(CharacterConfig cCfg, Attack attack, string specialSuffix)
        {
            // The suffix is appended to the attack's name, so suffix X gives <code>/<code>-<attack
            // name>X; the Dummy folder is the fallback.
            VfxClip vfxClip = LoadClip(this.GetPath(cCfg.codeName, attack.name + specialSuffix));
            if (vfxClip == null)
            {
                vfxClip = LoadClip(this.GetPath("Dummy", attack.name + specialSuffix));
            }
            if (vfxClip == null && verbose)
            {
                Debug.LogWarning("No Attack VFX at " + this.GetPath(cCfg.codeName, attack.name + specialSuffix));
            }
            return vfxClip;
        }

        public VfxClip[] GetAttackPartVFXs(CharacterConfig cCfg, AttackPart attackPart)
        {
            // Unlike the single-clip getters, this returns every match from the first non-empty
            // path: the character, then the damage type, then Dummy, each keyed by the part's
            // name. PreloadCharacter pools every clip in the array.
            VfxClip[] clips = LoadClips(this.GetPath(cCfg.codeName, attackPart.name));
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath(attackPart.GetDamageType(cCfg).ToString(), attackPart.name));
            }
            if (clips.Length == 0)
            {
                clips = LoadClips(this.GetPath("Dummy", attackPart.name));
            }
            if (clips.Length == 0 && verbose)
            {
                Debug.LogWarning("No Attack Part VFX for " + cCfg.codeName + "-" + attackPart.name);
            }
            return clips;
        }

        private string GetPath(string groupName, string specificName)
        {
            return groupName + "/" + groupName + "-" + specificName;
        }
    }
}
