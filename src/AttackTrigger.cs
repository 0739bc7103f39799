/*
 * Serializable key for an attack input: direction plus in-air and charged flags. ToString gives
 * e.g. "Up A C".
 */
using System;
using UnityEngine;

namespace WeldeMex
{
	[Serializable]
	public struct AttackTrigger
	{
		public Direction direction;

		public bool inAir;
		public bool charged;

		public override string ToString()
		{
			return direction + (inAir ? " A" : "") + (charged ? " C" : "");
		}
	}
}
