/*
 * Picks each actor's input source: AI when the actor is AI-controlled, else AirConsole once that
 * system has registered, else keyboard. Every call creates a new controller.
 */
using UnityEngine;
using WeldeMex.Air;

namespace WeldeMex{
	public class InputManager : MonoBehaviour {

		public ActorInputController GetInputController(ActorMover actor)
		{
			ActorInputController actorInput;
			if (actor.aiControlled) {
				actorInput = new AIActorInputController ();
			}
			else if (AirConsoleMessagesManager.systemActive) {
				actorInput = new ActorAirConsoleInputController (actor);
			} else {
				actorInput = new KeyboardActorInputController ();
			}
			return actorInput;
		}
	}
}
