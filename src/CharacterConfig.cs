using UnityEngine;

namespace WeldeMex
{
	[CreateAssetMenu]
	public class CharacterConfig : ScriptableObject
	{
		[Header("Actor Configuration")]
		public ActorConfig actorConfig;

		[Header("Data")]
		public string characterName;
		public string codeName;

		[Header("Unlock")]
		public bool unlockedInBase = true;

		[Header("Debug")]
		public bool lockedInBuild;

		[Header("Gameplay")]
		public Attack ultimateAttack;

		[Header("Visuals")]
		public GameObject characterGraphics;
		public bool canUseAnimationMatchFacing;


		[Header("Custom Animations, SFX, VFX")]
		public AnimationMappingList animMappingList;

		[Header("Damage Types")]
		public AttackDamageType defaultDamageType;
		public DamageTypeMappingList damageTypeMapping;

		/// <summary>
		/// Loaded from Resources on every get, never cached. With codeName "ninja" the path is
		/// "CharacterPortraits/portrait_character_ninja". A missing asset gives null.
		/// </summary>
		public Sprite Portrait
		{
			get
			{
				Sprite sprite = Resources.Load<Sprite>("CharacterPortraits/portrait_character_" + codeName);
				return sprite;
			}
		}

		public Material PortraitMaterial
		{
			get
			{
				Material mat = Resources.Load<Material>("CharacterPortraits/Materials/portrait_character_" + codeName);
				return mat;
			}
		}

		public Sprite Icon
		{
			get
			{
				Sprite ret = Resources.Load<Sprite>("CharacterIcons/icon_character_" + codeName);
				return ret;
			}
		}

		/// <summary>
		/// Fills the lookup caches of both mapping lists.
		/// </summary>
		public void InitialiseData()
		{
			animMappingList.LoadCache();
			damageTypeMapping.LoadCache();
		}

		/// <summary>
		/// Looks up by the attack part's object name. When no mapping matches, defaultDamageType is
		/// used.
		/// </summary>
		public AttackDamageType GetDamageType(AttackPart attackPart)
		{
			CharacterDamageTypeMapping ret = damageTypeMapping.GetMapping(attackPart.name);
			if(ret != null)
			{
				return ret.damageType;
			}

			return defaultDamageType;
		}
	}
}
