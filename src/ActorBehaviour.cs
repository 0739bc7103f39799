using UnityEngine;

namespace WeldeMex
{
	/// <summary>
	/// Common base of the fighter's own components (ActorMover, ActorPowerHandler).
	/// </summary>
	public abstract class ActorBehaviour : MonoBehaviour
	{
	}
}
