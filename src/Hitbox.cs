/*
 * Describes one hit area of an attack part, deriving damage and push from its settings and
 * forwarding hits to that part; Initialise must run first, since Damage and AddHit read the stored
 * part.
 */
using UnityEngine;

namespace WeldeMex
{
	public class Hitbox : MonoBehaviour
	{
		public enum PushDirectionType { Fixed, Radial }

		public Vector2 direction = Vector2.right;
		public int damage;

		[Header("Push")]

		public bool pushEqualsDamage = true;

		public int pushFactor;

		public ToggledFloat minPushImpulse;

		public ToggledFloat maxPushImpulse;

		public PushDirectionType pushDirectionType;

		[Header("BuildUp")]

		public ToggledFloat damageFactorFromBuildUp;

		private AttackPart attackPart;

		public void Initialise(AttackPart _attackPart)
		{
			attackPart = _attackPart;
			Deactivate();
		}

		public AttackPart AttackPart
		{
			get { return attackPart; }
		}

		public int Damage
		{
			get
			{
				int damage = this.damage;

				if (damageFactorFromBuildUp.On)
				{
					// The bonus is truncated toward zero: a value of 2 with a BuildUpTime of 1.5
					// adds 3, so a base of 10 gives 13.
					damage += (int)(damageFactorFromBuildUp.Value * attackPart.Attack.BuildUpTime);
				}

				return damage;
			}
		}

		public int Push
		{
			// Push follows Damage, build-up bonus included, unless pushEqualsDamage is off.
			get { return pushEqualsDamage ? Damage : this.pushFactor; }
		}

		public void AddHit(IHurtable hurtable)
		{
			attackPart.AddHit(hurtable);
		}

		public void Activate()
		{
			gameObject.SetActive(true);
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}
	}
}
