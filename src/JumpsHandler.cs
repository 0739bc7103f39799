/*
 * Tracks how many jumps an actor has made and applies a jump's velocity change to its ActorMover.
 * Jump reads the actor's config, velocity, facing and input, builds a new velocity and writes it
 * back with ForceVelocity, then fires the actor's onJump event.
 */
using UnityEngine;

namespace WeldeMex {



public class JumpsHandler
{
	private ActorMover actor;
	/// <summary>
	/// Counts jumps since the last reset; ForceJumpCounterToMax sets it to maxJumps so IsOutOfJumps
	/// reports true.
	/// </summary>
	private int jumpsCounter = 0;

	public JumpsHandler(ActorMover actor)
	{
		this.actor = actor;
	}

	public void ResetJumpCounter()
	{
		jumpsCounter = 0;
	}

	public void IncreaseJumpCounter()
	{
		jumpsCounter++;
	}

	public void ForceJumpCounter(int jumpCount)
	{
		jumpsCounter = jumpCount;
	}

	public void ForceJumpCounterToMax()
	{
		jumpsCounter = actor.aCfg.maxJumps;
	}

	public void Jump(ActorConfig.JumpParameters jumpParams)
	{
		//Already full jumps
		if (actor.JumpsCounter == actor.aCfg.maxJumps)
                {
                    return;
                }

                //Jump Counter
                jumpsCounter++;

                //Set player off ground
                actor.SetOnGround(false, false);

                //Get current velocity
                Vector2 velocity = actor.Velocity;

                //Break Falling
                if (actor.aCfg.jumpBreaksFalling)
                {
                    velocity.y = 0f;
                }

                //Break Direction (for dash and impact jumps)
                if (actor.aCfg.jumpBreaksDirection)
                {
                    velocity.x = 0f;
                }

                //Add force vector to current velocity
                velocity += jumpParams.impulse * actor.MatchFacing(jumpParams.direction.normalized);
                //Limit velocity
                velocity = velocity.ClampMagnitude(jumpParams.impulse);

                //Directional Control
                if (jumpParams.directionalControl)
                {
                    if (actor.CurrentInput.right)
                    {
                        velocity.x += jumpParams.impulse * jumpParams.directionalControlFactor;
                    }
                    else if (actor.CurrentInput.left)
                    {
                        velocity.x += -jumpParams.impulse * jumpParams.directionalControlFactor;
                    }
                }

                //Set velocity
                actor.ForceVelocity(velocity);
		
		actor.onJump.Trigger();
	}

	public bool IsOutOfJumps { get { return jumpsCounter == actor.aCfg.maxJumps; } }
	public int JumpsCounter { get { return jumpsCounter; } }
}


}
