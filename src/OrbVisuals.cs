/*
 * Plays a punch-scale tween through DOTween on each orb hurt: 0.1 per axis over 0.5 seconds, with
 * 10 vibrations and elasticity 1.
 */
using UnityEngine;
using DG.Tweening;

namespace WeldeMex
{
	public class OrbVisuals : MonoBehaviour
	{

		public void OnEnable()
		{
			OrbLife orbLife = GetComponentInParent<OrbLife>();
			orbLife.onHurt += Pulse;
		}



		void Pulse()
		{            
            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1.0f);
		}

	}
}
