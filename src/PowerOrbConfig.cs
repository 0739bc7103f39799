/*
 * Per-power-type asset. The localized name uses the key "PowerOrb-" plus the type name, and the
 * icon path uses the lowercased type name.
 */
using UnityEngine;

namespace WeldeMex
{
	[CreateAssetMenu]
	public class PowerOrbConfig : ScriptableObject
	{
		public PowerType powerType;
		[HideInInspector]
		public Color color = Color.white;

		public string LocalizedName
		{
			get
			{
				return SmartLocalization.LanguageManager.Instance.GetTextValue("PowerOrb-" + powerType);
			}
		}		

		public Sprite Icon
		{
			get
			{
				return Resources.Load<Sprite>("PowerOrbIcons/icon_powerorb_" + powerType.ToString().ToLower());
			}
		}
	}
}
