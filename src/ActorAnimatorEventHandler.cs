/*
 * Gives animation events on the character graphics their receivers (Hit, FootL, FootR, Jump,
 * Land); each receiver does nothing.
 */
using UnityEngine;

namespace WeldeMex
{
	public class ActorAnimatorEventHandler : MonoBehaviour 
	{
		void Start()
		{

		}

		void Hit()
		{
		}

		void FootL()
		{
		}

		void FootR()
		{
		}

		void Jump()
		{
			
		}

		void Land()
		{
			
		}
	}
}
