/*
 * Looks up materials through the ResourceManager base, trying the most specific resource path
 * first and falling back to more general ones. Each getter returns null when every path misses and
 * logs a warning only when verbose is set.
 */
using UnityEngine;

namespace WeldeMex
{
    public class MaterialsManager : ResourceManager<Material>
    {
        public bool verbose;

        public MaterialsManager()
        {
        }

        public Material GetCustom(string key)
        {
            Material custom = LoadClip(this.GetPath("Custom", key));
            if (custom == null && verbose)
            {
                Debug.LogWarning("No Custom Material for " + key);
            }
            return custom;
        }

        public Material GetCharacterMaterial(CharacterConfig cCfg, string suffix, LocationType locType, string charCustomCode = "")
        {
            // The first try includes the location, as
            // Characters/<code>/<code><custom>-<suffix>-<location>; the fallback drops the
            // location part.
            Material material = LoadClip("Characters/" + cCfg.codeName + "/" + cCfg.codeName + charCustomCode + "-" + suffix + "-" + locType.ToString());
            if (material == null)
            {
                material = LoadClip("Characters/" + cCfg.codeName + "/" + cCfg.codeName + charCustomCode + "-" + suffix);
            }
            if (material == null && verbose)
            {
                Debug.LogWarning("No Character Material for " + suffix + " " + charCustomCode);
            }
            return material;
        }

        public Material GetPowerMaterial(CharacterConfig cCfg, PowerType powerType, LocationType locType, string specialCode = "")
        {
            // Tried in order: the character's own power material for this location, then the
            // shared Powers/<power>-<location>, then plain Powers/<power>.
            Material powerMaterial = LoadClip("Characters/" + cCfg.codeName + "/" + cCfg.codeName + specialCode + "-" + powerType.ToString() + "-" + locType.ToString());
            if (powerMaterial == null)
            {
                powerMaterial = LoadClip("Powers/" + powerType + "-" + locType);
            }
            if (powerMaterial == null)
            {
                powerMaterial = LoadClip("Powers/" + powerType);
            }
            if (powerMaterial == null && verbose)
            {
                Debug.LogWarning("No Power Material for " + powerType + " " + locType + " " + cCfg.codeName);
            }
            return powerMaterial;
        }

        private string GetPath(string groupName, string specificName)
        {
            // GetPath("Custom", "Spark") yields "Custom/Custom-Spark".
            return groupName + "/" + groupName + "-" + specificName;
        }
    }
}
