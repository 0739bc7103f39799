/*
 * Recolors an actor's renderers using the player's identification color, tints for states such as
 * blocking or charging, and swapped materials for invulnerability and powers. ActorAnimator calls
 * Initialise with the final Animator. It gathers renderers, picks a weapon renderer, subscribes to
 * mover, attack and power events, and builds runtime copies of the base materials. A tint lerps
 * the base color toward its own color, per target, and writes the result into the base materials
 * and trail. Materials fetched from MaterialsManager are copied once and cached by key.
 * ResetBaseMaterials puts the base materials back on every renderer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WeldeMex
{
	public class ActorColorer : MonoBehaviour 
	{
		public static bool VERBOSE_TINTS = false;

		/// <summary>
		/// Suffixes keep weapon and tint cache keys apart from character keys that share the same
		/// name.
		/// </summary>
		static string WEAPON_SUFFIX = "_Weapon";
		static string TINT_SUFFIX = "_Tint";

		[Header("Feedback")]
		public TintColor tintOutOfControl;
		public TintColor tintOutOfJumps;
		public TintColor tintCharging;
		public TintColor tintBlocking;

		/// <summary>
		/// Active tints. Adding the same tint twice keeps one entry, and base colors return once
		/// the set is empty.
		/// </summary>
		HashSet<TintColor> assignedTints = new HashSet<TintColor>();
		/// <summary>
		/// Cache of runtime material copies. Null lookups are stored too, so a missing material is
		/// requested only once.
		/// </summary>
		Dictionary<string, Material> loadedMaterials = new Dictionary<string, Material>();

		SkinnedMeshRenderer[] actorSMRs;
		MeshRenderer[] actorMRs;
		MeshRenderer weaponMR;
		Material characterBaseMaterial;
		Material weaponBaseMaterial;
		Material characterCurrentMaterial;
		Material weaponCurrentMaterial;
		Color actorBaseColor;
		Color currentColor;

		TrailRenderer trail;

		ActorMover actor;

		public void Initialise( Animator animator, ActorMover actor )
		{
			this.actor = actor;

			actorSMRs = animator.GetComponentsInChildren<SkinnedMeshRenderer>();	
			actorMRs = animator.GetComponentsInChildren<MeshRenderer>();

			// The weapon renderer is the first MeshRenderer whose shared material differs from
			// that of the first skinned renderer; it is null if there is none. At least one
			// skinned renderer is required.
			var startingMat = actorSMRs[ 0 ].sharedMaterial;
			weaponMR = actorMRs.FirstOrDefault( mr => mr.sharedMaterial != startingMat );

			actor.onRespawn += HandleRespawn;
			actor.onJump += HandleJump;
			actor.onHugWallStart += HandleHugWallStart;
			actor.onHugWallEnd += HandleHugWallEnd;
			actor.onLeavingGround += HandleLeavingGround;
			actor.onOutOfControl += HandleOutOfControl;
			actor.onRegainControl += HandleRegainControl;
			actor.onBadLanding += HandleBadLanding;
			actor.onLanding += HandleLanding;

			actor.AttackHandler.onAttackStart += HandleAttackStart;
			actor.AttackHandler.onAttackPartStart += HandleAttackPartStart;
			actor.AttackHandler.onAttackEnd += HandleAttackEnd;
			actor.onStepCharge += HandleCharge;
			actor.onStartCharge += HandleStartCharge;
			actor.onCompleteCharge += HandleCompleteCharge;
			actor.onClearCharge += HandleClearCharge;
			
			actor.onHurt += HandleHurt;

			actor.Invulnerable.onOn += HandleInvulnerableStart;
			actor.Invulnerable.onOff += HandleInvulnerableEnd;
			
			actor.Blocking.onOn += HandleBlockingStart;
			actor.Blocking.onOff += HandleBlockingEnd;

			actor.PowerHandler.onPowerStart += HandlePowerStart;
			actor.PowerHandler.onPowerStop += HandlePowerStop;

			trail = transform.GetComponentInChildren<TrailRenderer>();

			// Materials are built first, then assigned to the renderers, and only then is the base
			// color applied.
			InitialiseActorMaterials( actor );

			ResetBaseMaterials();
			ResetTint();
		}

		void InitialiseActorMaterials( ActorMover actor )
		{
			// Uses the "base" variant from MaterialsManager if there is one, otherwise the first
			// skinned renderer's material. It is copied again so color changes stay with this
			// actor.
			var baseMaterial = GetCharacterMaterial( "base" );
			if ( baseMaterial == null )
			{
				baseMaterial = actorSMRs[0].material;
			}
			characterBaseMaterial = new Material( baseMaterial );	

			// It must now retrieve or copy an existing material to allow for the Colorer to mess with that materials variables
			var baseWeaponMaterial = GetCharacterWeaponMaterial( "base" );
			if ( baseWeaponMaterial == null )
			{
				// With no weapon variant, the weapon shares the character's base material
				// instance.
				weaponBaseMaterial = characterBaseMaterial;
			}
			else
			{
				weaponBaseMaterial = new Material( baseWeaponMaterial );	
			}

			characterCurrentMaterial = characterBaseMaterial;	
			weaponCurrentMaterial = weaponBaseMaterial;

			RefreshIdentificationColor();
		}

		public void RefreshIdentificationColor()
		{
			// Looks up this actor's color in PlayersManager, then applies it to the materials
			// currently in use.
			actorBaseColor = GameController.I.PlayersManager.GetIdentificationColor( actor );

			RefreshActorCustomColor();
		}

		public void RefreshColors( Color actorColor, Color trailColor, Color particlesColor )
		{
			// Actor and trail colors go into the base materials and the trail start color.
			ApplyCustomColor( characterBaseMaterial, actorColor );
			ApplyCustomColor( weaponBaseMaterial, actorColor );
			
			trail.startColor = trailColor;
		}

		void RefreshActorCustomColor()
		{
			ApplyCustomColor( characterCurrentMaterial, actorBaseColor );
			ApplyCustomColor( weaponCurrentMaterial, actorBaseColor );
		}

		void ApplyCustomColor( Material mat, Color col )
		{
			if ( mat == null )
			{
				return;
			}
			// Writes the color into the material's "_Color" property and sets its "_CustomColor"
			// flag to 1.
			mat.SetColor( "_Color", col );
			mat.SetFloat( "_CustomColor", 1f );	
		}

		void AddTint( TintColor tc )
		{
			// Tints that are switched off are ignored, both when added and when removed.
			if ( !tc.On )
			{
				return;
			}

			assignedTints.Add( tc );
			if ( VERBOSE_TINTS )
				Debug.Log( "Add tint color: " + tc.color );
			var tintColor = tc.color;
			// Example: base red (1,0,0) with a blue tint and applyToActor 0.25 gives
			// (0.75,0,0.25). Rebuilding the color from r, g and b leaves alpha at 1.
			RefreshColors
			(
				Color.Lerp( actorBaseColor, new Color( tintColor.r, tintColor.g, tintColor.b ), tc.applyToActor ),
				Color.Lerp( actorBaseColor, new Color( tintColor.r, tintColor.g, tintColor.b ), tc.applyToTrail ),
				Color.Lerp( actorBaseColor, new Color( tintColor.r, tintColor.g, tintColor.b ), tc.applyToParticles )
			);

			if ( tc.material != null )
			{
				// Copied once, so this fighter's colors do not change the shared tint asset.
				var key = tc.material.name + TINT_SUFFIX;
				if ( !loadedMaterials.ContainsKey( key ) )
				{
					loadedMaterials[ key ] = new Material( tc.material );
				}
				SetCustomMaterials( loadedMaterials[ key ], loadedMaterials[ key ] );
			}
		}

		void RemoveTint( TintColor tc )
		{
			if ( !tc.On )
			{
				return;
			}

			assignedTints.Remove( tc );
			if ( VERBOSE_TINTS )
				Debug.Log( "Remove tint color: " + tc.color );
			// Base colors come back only when no tint remains.
			if ( assignedTints.Count == 0 )
			{
				ResetTint();
			}

			if ( tc.material != null )
			{
				// A tint that swapped materials puts the base materials back on removal.
				ResetBaseMaterials();
			}
		}

		void ResetTint()
		{
			if ( VERBOSE_TINTS )
				Debug.Log( "Reset tint colors" );

			RefreshColors( actorBaseColor, actorBaseColor, actorBaseColor );
		}

		void SetCustomMaterials( Material charMaterial, Material weaponMaterial )
		{
			// If there is no weapon variant, the character material is used for the weapon too.
			if ( weaponMaterial == null )
			{
				weaponMaterial = charMaterial;
			}
			characterCurrentMaterial = charMaterial;
			weaponCurrentMaterial = weaponMaterial;
			foreach ( var actorSMR in actorSMRs )
			{
				actorSMR.material = charMaterial;
			}

			foreach ( var actorMR in actorMRs )
			{
				// The loops give every renderer, the weapon renderer included, the character
				// material. The weapon renderer then gets its own material below.
				actorMR.material = charMaterial;
			}

			if ( weaponMR != null )
			{
				weaponMR.material = weaponMaterial;
			}

			// The identification color is written into the newly assigned materials.
			RefreshActorCustomColor();
		}

		void ResetBaseMaterials()
		{
			characterCurrentMaterial = characterBaseMaterial;
			weaponCurrentMaterial = weaponBaseMaterial;
			foreach ( var actorSMR in actorSMRs )
			{
				actorSMR.material = characterBaseMaterial;
			}

			foreach ( var actorMR in actorMRs )
			{
				actorMR.material = characterBaseMaterial;
			}

			if ( weaponMR != null )
			{
				weaponMR.material = weaponBaseMaterial;
			}
		}

		void AddCharacterMaterial( string suffix )
		{
			// Characters without this material keep their current look.
			if ( GetCharacterMaterial( suffix ) == null )
			{
				return;
			}
			// A second lookup is served from the cache.
			SetCustomMaterials( GetCharacterMaterial( suffix ), GetCharacterWeaponMaterial( suffix ) );
		}

		void AddPowerMaterials( PowerType powerType )
		{
			var charMaterial = GetPowerMaterial( powerType );
			if ( charMaterial == null )
			{
				return;
			}
			var weaponMaterial = GetPowerWeaponMaterial( powerType );
			SetCustomMaterials( charMaterial, weaponMaterial );
		}

		Material GetCharacterMaterial( string suffix )
		{
			// The cache key is the bare suffix. The lookup uses the character config, suffix,
			// arena location type and an empty variant, and a non-null result is copied as
			// "_RUNTIME".
			var key = suffix;
			if ( !loadedMaterials.ContainsKey( key ) )
			{
				var mat = GameController.I.MaterialsManager.GetCharacterMaterial(
					actor.cCfg,
					suffix,
					GameController.I.MatchConfig.arenaConfig.locationType,
					string.Empty
				);

				if ( mat != null )
				{
					// We copy the new material in case it needs some runtime properties adjusting for certain traits such as 
					// the color tints.
					mat = new Material( mat );
					mat.name += "_RUNTIME";
				}
				loadedMaterials[ key ] = mat;
			}

			return loadedMaterials[ key ];
		}

		Material GetCharacterWeaponMaterial( string suffix )
		{
			// Example: the suffix "invulnerable" gives the key "invulnerable_Weapon", with the
			// "Weapon" variant.
			var key = suffix + WEAPON_SUFFIX;
			if ( !loadedMaterials.ContainsKey( key ) )
			{
				var mat = GameController.I.MaterialsManager.GetCharacterMaterial(
					actor.cCfg,
					suffix,
					GameController.I.MatchConfig.arenaConfig.locationType,
					"Weapon"
				);

				if ( mat != null )
				{
					mat = new Material( mat );
					mat.name += "_RUNTIME";
				}
				loadedMaterials[ key ] = mat;
			}

			return loadedMaterials[ key ];
		}


		Material GetPowerMaterial( PowerType powerType )
		{
			// The enum name is the key; the weapon lookup uses that name plus "_Weapon".
			var key = powerType.ToString();
			if ( !loadedMaterials.ContainsKey( key ) )
			{
				var mat = GameController.I.MaterialsManager.GetPowerMaterial(
					actor.cCfg,
					powerType,
					GameController.I.MatchConfig.arenaConfig.locationType,
					string.Empty
				);

				if ( mat != null )
				{
					// We copy the new material in case it needs some runtime properties adjusting for certain traits such as 
					// the color tints.
					mat = new Material( mat );
					mat.name += "_RUNTIME";
				}
				loadedMaterials[ key ] = mat;
			}

			return loadedMaterials[ key ];
		}

		Material GetPowerWeaponMaterial( PowerType powerType )
		{
			var key = powerType + WEAPON_SUFFIX;
			if ( !loadedMaterials.ContainsKey( key ) )
			{
				var mat = GameController.I.MaterialsManager.GetPowerMaterial(
					actor.cCfg,
					powerType,
					GameController.I.MatchConfig.arenaConfig.locationType,
					"Weapon"
				);				

				if ( mat != null )
				{
					mat = new Material( mat );					
					mat.name += "_RUNTIME";
				}
				loadedMaterials[ key ] = mat;
			}

			return loadedMaterials[ key ];
		}

		void HandleRespawn()
		{
			// Respawn drops every active tint at once, before the base colors are reapplied.
			assignedTints.Clear();
			ResetTint();
		}

		void HandleHurt( BlowParams blowParams )
		{

		}

		void HandleInvulnerableStart()
		{
			AddCharacterMaterial( "invulnerable" );
		}

		void HandleInvulnerableEnd()
		{
			ResetBaseMaterials();
		}

		void HandleBlockingStart()
		{
			AddTint( tintBlocking );
		}

		void HandleBlockingEnd()
		{
			RemoveTint( tintBlocking );
		}

		void HandleStartCharge( Attack attack )
		{
		}

		void HandleCompleteCharge( Attack attack, float chargeRatio )
		{
		}

		void HandleClearCharge( Attack attack )
		{
			RemoveTint( tintCharging );
		}

		void HandleCharge( Attack attack, float chargeRatio )
		{
			if ( attack != null && attack.chargingAnimation != null )
			{
				// The charge ratio sets how far the charging tint blends into the actor. Example:
				// 0.5 lands halfway between base and tint color.
				tintCharging.applyToActor = chargeRatio;
				AddTint( tintCharging );
			}
		}

		void HandleAttackPartStart( AttackPart attackPart )
		{
		}

		void HandleAttackStart( Attack attack )
		{

		}

		void HandleAttackEnd( Attack attack )
		{
			if ( attack.countsAsJump || attack.eatsAllJumps )
			{
				RefreshJumpsCounter();
			}
		}

		void HandleJump()
		{
			RefreshJumpsCounter();
		}

		void HandleHugWallStart()
		{
			RefreshJumpsCounter();
		}

		void HandleHugWallEnd()
		{
			RefreshJumpsCounter();
		}

		void HandleLeavingGround()
		{
			RefreshJumpsCounter();
		}

		void RefreshJumpsCounter()
		{
			// Adds or removes the out-of-jumps tint, depending on the mover's current jump state.
			if ( actor.IsOutOfJumps )
			{
				AddTint( tintOutOfJumps );
			}
			else
			{
				RemoveTint( tintOutOfJumps );
			}
		}

		void HandleLanding()
		{
			RefreshJumpsCounter();
		}

		void HandleBadLanding()
		{

		}

		void HandleOutOfControl()
		{
			AddTint( tintOutOfControl );
		}
		
		void HandleRegainControl()
		{
			RemoveTint( tintOutOfControl );
		}

		void HandlePowerStart( PowerBehaviour powerBehaviour )
		{
			// Powers without a material for their type keep the current look.
			AddPowerMaterials( powerBehaviour.powerType );
		}

		void HandlePowerStop( PowerBehaviour powerBehaviour )
		{
			ResetBaseMaterials();
		}
	}
}
