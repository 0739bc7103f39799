/*
 * Asset for one playable character: its actor config, names, unlock flags, ultimate attack,
 * graphics, animation mappings and damage types. Portrait, material and icon are loaded from
 * Resources by codeName. InitialiseData loads the mapping caches and is meant to run before
 * GetDamageType and the animation lookups.
 */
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

		public Sprite Portrait
		{
			get
			{
				return Resources.Load<Sprite>("CharacterPortraits/portrait_character_" + codeName);
			}
		}

		public Material PortraitMaterial
		{
			get
			{
				return Resources.Load<Material>("CharacterPortraits/Materials/portrait_character_" + codeName);
			}
		}

		public Sprite Icon
		{
			get
			{
				return Resources.Load<Sprite>("CharacterIcons/icon_character_" + codeName);
			}
		}

		public void InitialiseData()
		{
			animMappingList.LoadCache();
			damageTypeMapping.LoadCache();
		}

		/// <summary>
		/// Finds a mapping by the attack part's name and returns its damage type. When no mapping
		/// exists for that name, defaultDamageType is used.
		/// </summary>
		public AttackDamageType GetDamageType(AttackPart attackPart)
		{
			CharacterDamageTypeMapping mapping = damageTypeMapping.GetMapping(attackPart.name);
			if(mapping != null)
			{
				return mapping.damageType;
			}

			return defaultDamageType;
		}
	}
}
