using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex
{
    /// <summary>
    /// Debug overlay that prints the movement flags of one fighter as rich text, rebuilt every
    /// frame after movement has run.
    /// </summary>
    public class ActorDebugger : MonoBehaviour
    {
        ActorMover actorMover;

        public Text uiText;

        void LateUpdate()
        {
            // Looks up the first ActorMover in the scene only while none is held, so a destroyed
            // fighter is replaced by whichever one is found next; with none, nothing is shown.
            if (!actorMover)
            {
                actorMover = FindObjectOfType<ActorMover>();
                if (!actorMover)
                {
                    return;
                }
            }

            uiText.text = Match(actorMover.IsOnGround, "OnGround") + "\n" +
                            Match(actorMover.IsOutOfControl, "Out Of Control", "red") + "\n" +
                            Match(actorMover.FrozenAllControls, "Frozen Control", "red") + "\nJumpCount: " + actorMover.JumpsCounter.ToString("0") +
                            "\nEdge: " + Match(actorMover.HasPassedEdge, "Pass") +
                            "\nVelocity: (" + actorMover.Velocity.x.ToString("0") + "," + actorMover.Velocity.y.ToString("0") +
                            ")\nCharge: (" + actorMover.ChargeRatio.ToString("0.00") + ")\n" + Match(actorMover.WillDescendLedges, "Descend Ledge");
        }

        /// <summary>
        /// Wraps the label in a colour tag: the given colour when the flag is set, grey otherwise,
        /// so every label stays visible.
        /// </summary>
        string Match(bool choice, string str, string color = "green")
        {
            if(choice)
            {
                return "<color=" + color + ">" + str + "</color>";
            }

            return "<color=grey>" + str + "</color>";
        }
    }
}
