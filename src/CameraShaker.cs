/*
 * Shakes the camera with DOTween position punches whenever an actor in the current match is hurt
 * or dies, subscribing to each actor once in Start.
 */
using DG.Tweening;
using UnityEngine;

namespace WeldeMex
{
    public class CameraShaker : MonoBehaviour
    {
        public float deathShakeStrength = 0.2f;

        public float deathShakeTime = 0.5f;

        public float hurtShakeStrength = 0.2f;

        public float hurtShakeTime = 0.5f;

        private void Start()
        {
            foreach (ActorMover actor in MonoSingleton<MatchController>.I.actorsController.Actors)
            {
                actor.onDeath += delegate(ActorMover deadActor)
                {
                    HandleActorDeath(deadActor);
                };
                actor.onHurt += delegate(BlowParams blowParams)
                {
                    HandleActorHurt(blowParams);
                };
            }
        }

        private void HandleActorHurt(BlowParams blowParams)
        {
            // Impulse scales both the size and the length of the punch: impulse 2 with the
            // defaults punches along pushDirection by 0.4 over 1 second.
            base.transform.DOPunchPosition(blowParams.pushDirection * blowParams.impulse * hurtShakeStrength, blowParams.impulse * hurtShakeTime);
        }

        private void HandleActorDeath(ActorMover actor)
        {
            // Points from the camera to the dead actor, Z included, so the punch heads toward the
            // actor and grows with its distance.
            Vector3 direction = actor.transform.position - base.transform.position;
            base.transform.DOPunchPosition(direction * deathShakeStrength, deathShakeTime);
        }
    }
}
