// Stand-in for UnityEngine's LayerMask (the engine cannot be had here): a bit mask of layers, and
// the project's layer names (Unity's built-in ones; the host adds its own with SetLayerName).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		int mask;

		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

		// Host-facing: names a user layer, as the project's tag and layer settings would.
		public static void SetLayerName(int layer, string name)
		{
			names[layer] = name;
		}

		// Layer index of the name, or -1.
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}

		// Mask of the named layers; unknown names are skipped.
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer != -1) m |= 1 << layer;
			}
			return m;
		}
	}
}
