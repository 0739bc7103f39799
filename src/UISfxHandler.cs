/*
 * Plays match-flow sounds through the inherited PlaySFX: one on each countdown tick, one when the
 * countdown ends and one when the match ends.
 */
namespace WeldeMex
{
    public class UISfxHandler : AbstractSFXHandler
    {
        public UICountdown uiCountdown;

        public void Start()
        {
            // If the game mode turns the countdown off, UICountdown never subscribes to match
            // events, so these two sounds never play.
            uiCountdown.OnCountdownEnd += HandleCountdownEnd;
            uiCountdown.OnCountdownTick += HandleCountdownTick;

            MonoSingleton<MatchController>.I.onEndMatch += HandleEndMatch;
        }

        void HandleCountdownTick(int time)
        {
            PlaySFX("Flow-Countdown", false, true);
        }

        void HandleCountdownEnd()
        {
            PlaySFX("Flow-Start", false, true);
        }

        void HandleEndMatch()
        {
            PlaySFX("Flow-GameOver", false, true);
        }
    }
}
