/*
 * Turns a player's controls into the per-frame flags of ActorInput, either from a timer-driven AI
 * pattern or from AirConsole controller messages. The AirConsole controller subscribes to messages
 * when it is built and keeps its own state between messages: held directions and attack, plus
 * counters of jump presses and attack releases found in each message's sample arrays. GetInput
 * copies that state into the caller's ActorInput, consuming one counted press per read. It also
 * marks that input was requested, so OnMessage knows a held attack has been seen. ReleaseInput
 * must be called to stop receiving messages.
 */
using System.Linq;
using NDream.AirConsole;
using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// Flags written by an ActorInputController on each GetInput call; a controller may leave some
    /// untouched, and those keep their earlier values.
    /// </summary>
    public class ActorInput
    {
        public bool down;
        public bool up;
        public bool right;
        public bool left;
        public bool attack;
        public bool jumpPressed;
    }

    /// <summary>
    /// Base for input sources: GetInput writes the given player's current state into the passed
    /// ActorInput, ReleaseInput detaches the source from what feeds it, and Update does nothing
    /// unless overridden.
    /// </summary>
    public abstract class ActorInputController
    {
        public abstract void GetInput(ActorInput input, PlayerNumber player);
        public abstract void ReleaseInput();
        public virtual void Update(PlayerNumber player)
        {
        }

    }

    public class AIActorInputController : ActorInputController
    {
        public AIConfig aiConfig;

        public override void ReleaseInput()
        {
            
        }
        public override void GetInput(ActorInput input, PlayerNumber player)
        {
            // The first AIConfig under Resources/Configs/AI is loaded on first use and kept; First
            // throws if that folder holds none.
            if( aiConfig == null )
                aiConfig = Resources.LoadAll<AIConfig>("Configs/AI/").First();

            if( aiConfig.attacks )
                input.attack = Mathf.Sin(Time.fixedTime * 2f * Mathf.PI) > .8f;
            if (aiConfig.jumps)
                input.jumpPressed = Mathf.Cos(Time.fixedTime * 2f * Mathf.PI) > .8f;
        }
    }

    public class ActorAirConsoleInputController : ActorInputController
    {
        ActorMover mover;
        bool attack;
        /// <summary>
        /// Attack releases not yet consumed by attackPressed.
        /// </summary>
        int attackReleaseClick;
        bool jump;
        /// <summary>
        /// Jump presses not yet consumed by jumpPressed.
        /// </summary>
        int jumpFirstClick;
        bool down, up, right, left;
        /// <summary>
        /// Set by GetInput and cleared by OnMessage when it drops a held pad attack, so a tap keeps
        /// attack on until at least one GetInput has read it.
        /// </summary>
        bool inputRequested;

        /// <summary>
        /// Subscribes to AirConsole.instance at once, so AirConsole must exist before the
        /// controller is built; owner supplies the player number that messages are matched against.
        /// </summary>
        public ActorAirConsoleInputController(ActorMover owner)
        {
            AirConsole.instance.onMessage += OnMessage;

            mover = owner;
        }

        /// <summary>
        /// Each read consumes one counted press: with jumpFirstClick at 2, reads return true, true,
        /// false, and the counter never drops below zero.
        /// </summary>
        public bool jumpPressed
        {
            get {
                var pressed = jumpFirstClick > 0;
                jumpFirstClick--;
                if ( jumpFirstClick < 0 )
                    jumpFirstClick = 0;
                return pressed;
            }
        }

        /// <summary>
        /// Same consuming read as jumpPressed, applied to the attack-release counter.
        /// </summary>
        public bool attackPressed
        {
            get {
                var pressed = attackReleaseClick > 0;
                attackReleaseClick--;
                if (attackReleaseClick < 0)
                    attackReleaseClick = 0;
                return pressed;
            }
        }

        public override void ReleaseInput()
        {
            if ( AirConsole.instance != null ) 
                AirConsole.instance.onMessage -= OnMessage;
        }

        void OnMessage(int device_id, Newtonsoft.Json.Linq.JToken data)
        {
            // Messages from every device arrive here; only those from this mover's player are
            // used. An unknown device has no config and is skipped.
            var pConfig = GameController.I.ConnectionsManager.GetPlayerConfigByDeviceID(device_id);
            var playerNumber = pConfig?.PlayerNumber;
            if (playerNumber != mover.playerNumber)
                return;
            string element = (string)data["element"];
            if (element == null)
                return;
            // The control index is the element name's last character, so names must end in a
            // single digit; an element ending in "3" selects DpadMove_3, ButtonAttack_3 and
            // ButtonJump_3.
            int buttonIndex = int.Parse(element.Substring(element.Length - 1));

            var json = data["data"];
            var value = json["value"];
            bool touch = false;
            bool touchRelease = false;
            bool tdown = down, tup = up, tleft = left, tright = right;
            // Index 0 uses one combined pad, DpadAttack_0, where touching means both moving and
            // attacking; attackReleaseClick is set to 1 or 0 for this message, not added to.
            if (buttonIndex == 0)
            {
                this.checkPad(value, "DpadAttack_" + buttonIndex, ref touch, ref touchRelease);
                attackReleaseClick = touchRelease?1:0;
                if (down || up || right || left || touch )
                {
                    attack = true;
                    
                }
                else if ( attack )
                {
                    // Once the pad is untouched, a held attack is dropped only if GetInput has
                    // read it. The directions from before checkPad are then put back, so the last
                    // heading survives the release message.
                    if (inputRequested)
                    {
                        attack = false;
                        inputRequested = false;
                    }
                    down = tdown;
                    up = tup;
                    left = tleft;
                    right = tright;
                }
                else
                {
                    // With attack off and the combined pad untouched, directions come from
                    // DpadMove_0 instead; its touch results are not needed, so throwaway locals
                    // take them.
                    bool mtouch = true, mtouchRelease = true;
                    this.checkPad(value, "DpadMove_" + buttonIndex, ref mtouch, ref mtouchRelease);
                }
                this.checkJumpPress(value, "ButtonJump_" + buttonIndex);
            }
            else
            {
                // Other indices read a separate move pad, attack button and jump button array.
                this.checkPad(value, "DpadMove_" + buttonIndex, ref touch, ref touchRelease);
                this.checkAttackPress(value, "ButtonAttack_" + buttonIndex);
                this.checkJumpPress(value, "ButtonJump_" + buttonIndex);
            }
        }

        /// <summary>
        /// Counts rising edges: each true sample that follows a false one adds a press, and the
        /// previous message's last sample is carried in jump. With jump false and samples [true,
        /// false, true], 2 presses are added.
        /// </summary>
        void checkJumpPress(Newtonsoft.Json.Linq.JToken value, string name)
        {
            var jArray = value[name] as Newtonsoft.Json.Linq.JArray;
            for (var i=0; i < jArray.Count; i++)
            {
                if (!jump)
                {
                    if ((bool)jArray[i])
                        jumpFirstClick++;
                }
                jump = (bool)jArray[i];
            }
        }
        /// <summary>
        /// Counts falling edges the same way: with attack true and samples [false, true, false], 2
        /// releases are added, and attack ends as the last sample.
        /// </summary>
        void checkAttackPress(Newtonsoft.Json.Linq.JToken value, string name)
        {
            var jArray = value[name] as Newtonsoft.Json.Linq.JArray;
            for (var i = 0; i < jArray.Count; i++)
            {
                if (attack )
                {
                    if(!(bool)jArray[i])
                        attackReleaseClick++;
                }
                attack = (bool)jArray[i];
            }
        }
        /// <summary>
        /// A direction or touch is true if any sample has it. Because touch accumulates with |=,
        /// touchRelease can only be set before any sample has touched, that is when attack was true
        /// and the leading samples report no touch. touchRelease is never cleared here.
        /// </summary>
        void checkPad(Newtonsoft.Json.Linq.JToken value, string name, ref bool touch, ref bool touchRelease)
        {
            //clear data
            bool tattack = attack;
            touch = down = up = left = right = false;
            
            var jArray = value[name] as Newtonsoft.Json.Linq.JArray;
            for (var i = 0; i < jArray.Count; i++)
            {
                var jobj = jArray[i];
                down |= (bool)jobj["down"];
                up |= (bool)jobj["up"];
                right |= (bool)jobj["right"];
                left |= (bool)jobj["left"];
                touch |= (bool)jobj["touch"];
                if (tattack && !touch)
                    touchRelease = true;
                tattack = touch;
            }
        }

        /// <summary>
        /// Returns true if the samples, preceded by lastState, contain a true-to-false step, and
        /// stores the last sample in lastState for the next call.
        /// </summary>
        bool checkRelease(Newtonsoft.Json.Linq.JToken value, string name, ref bool lastState)
        {
            var jArray = value[name] as Newtonsoft.Json.Linq.JArray;
            bool previous = lastState;
            lastState = (bool)jArray[jArray.Count - 1];
            for (var i = 0; i < jArray.Count; i++)
            {
                bool current = (bool)jArray[i];
                if (previous && !current)
                    return true;
                previous = current;
            }
            return false;
        }

        /// <summary>
        /// A counted release becomes one call with attack true and the next with it false. With
        /// attackReleaseClick at 1 and input.attack false, the read drops the counter to 0, the
        /// increment restores it to 1 and attack becomes true. The next call reads it back to 0 and
        /// sets attack false. This depends on the same ActorInput being passed each time.
        /// </summary>
        public override void GetInput(ActorInput input, PlayerNumber player)
        {
            if ( attackPressed )
            {
                if ( !input.attack)
                {
                    attackReleaseClick++;
                    input.attack = true;
                }
                else
                {
                    input.attack = false;
                }
                
            }
            else
            {
                input.attack = attack;
            }
            input.jumpPressed = jumpPressed;
            input.down = down;
            input.up = up;
            input.right = right;
            input.left = left;
            // Lets OnMessage drop a held pad attack now that it has been read.
            inputRequested = true;
        }
    }
}
