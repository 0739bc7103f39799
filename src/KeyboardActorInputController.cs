/*
 * Reads keyboard state on each Update into a cached ActorInput, and GetInput copies that cache
 * into the caller's input. Jump is latched: a key-down seen in any Update stays set until the next
 * GetInput consumes it, so a press landing between reads is not lost.
 */
using UnityEngine;

namespace WeldeMex
{
    public class KeyboardActorInputController : ActorInputController
    {
        ActorInput inputCache;

        public KeyboardActorInputController()
        {
            inputCache = new ActorInput();
        }

        public override void ReleaseInput()
        {
        }

        public override void Update(PlayerNumber player)
        {
            KeyCode attackKey = KeyCode.K;
            KeyCode upKey = KeyCode.W;
            KeyCode downKey = KeyCode.S;
            KeyCode jumpKey = KeyCode.J;
            KeyCode rigthKey = KeyCode.D;
            KeyCode leftKey = KeyCode.A;

            // Player Two uses arrows and keypad. Every other value, including NotAssigned, uses
            // WASD with J and K.
            if (player == PlayerNumber.Two)
            {
                attackKey = KeyCode.Keypad2;
                jumpKey = KeyCode.Keypad1;
                downKey = KeyCode.DownArrow;
                upKey = KeyCode.UpArrow;
                leftKey = KeyCode.LeftArrow;
                rigthKey = KeyCode.RightArrow;
            }

            inputCache.attack = Input.GetKey(attackKey);

            // Only sets the latch, never clears it, so a later frame without a key-down cannot
            // erase a press that has not been read yet.
            if (!inputCache.jumpPressed)
                inputCache.jumpPressed = Input.GetKeyDown(jumpKey);

            inputCache.down = Input.GetKey(downKey);
            inputCache.up = Input.GetKey(upKey);
            inputCache.right = Input.GetKey(rigthKey);
            inputCache.left = Input.GetKey(leftKey);
        }

        public override void GetInput(ActorInput input, PlayerNumber player)
        {
            // Players ordered at or after NotAssigned get no copy, the caller's input is left
            // untouched, and the jump latch stays set.
            if (player >= PlayerNumber.NotAssigned)
                return;
            input.attack = inputCache.attack;
            input.jumpPressed = inputCache.jumpPressed;
            input.down = inputCache.down;
            input.up = inputCache.up;
            input.right = inputCache.right;
            input.left = inputCache.left;

            // Clearing after the copy makes each jump press reach exactly one GetInput call.
            if (inputCache.jumpPressed)
                inputCache.jumpPressed = false;
        }
    }

}
