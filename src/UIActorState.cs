/*
 * Runs one player's status panel during a match: damage percent, lives, score, name, character
 * icon and winner mark. Initialise subscribes to score events, registers the hurt, death and score
 * clips, and creates the icon. SetPlayer then binds the fighter and its hurt, death and respawn
 * events, so both must run, in that order, before Update reads lives each frame. A hurt event
 * counts the shown damage up to the new value, and the damage color comes from the ranges.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex
{
    public class UIActorState : MonoBehaviour
    {
        /// <summary>
        /// A damage threshold and the text color applied once current damage reaches it.
        /// </summary>
        [System.Serializable]
        public class ColorRange
        {
            public int fromValue;
            public Color color = Color.white;
        }

        /// <summary>
        /// SetDamageValue checks every entry in order and the last one reached wins, so with
        /// ascending fromValue the highest threshold reached sets the color.
        /// </summary>
        [Header("Damage")]
        public ColorRange[] colorRanges;

        [Header("Score")]
        public Color positiveScoreColor = Color.white;
        public Color negativeScoreColor = Color.red;

        [Header("Animations")]
        public AnimationClip onDeathClip;
        public AnimationClip onHurtClip;
        public AnimationClip onScoreClip;

        [Header("References")]
        public TextMeshProUGUI damageTextUI;
        public TextMeshProUGUI livesTextUI;
        public TextMeshProUGUI scoreTextUI;
        public TextMeshProUGUI playerNameTextUI;

        public RectTransform charUIPivot;
        public UICharIcon charIconPrefab;
        public Image winnerUI;
        public UI.UIColored coloredBG;
        /// <summary>
        /// This is the copy made from charIconPrefab in Initialise; RefreshColor calls Show on it,
        /// so Initialise must run before RefreshColor.
        /// </summary>
        UICharIcon charIconUI;

        /// <summary>
        /// Higher values shorten the waits between steps of the damage count-up.
        /// </summary>
        public float risingDamageSpeed = 3;

        ActorMover actor;
        PlayerNumber plNumber;
        Animation anim;

        public void Initialise()
        {
            MonoSingleton<MatchController>.I.scoresController.onPlayerScoreUpdate += HandleScoreUpdate;
            MonoSingleton<MatchController>.I.scoresController.onPlayerScoreReset += HandleScoreReset;

            anim = GetComponent<Animation>();
            // Each clip is registered under the name that is later passed to anim.Play.
            anim.AddClip(onHurtClip, "hurt");
            anim.AddClip(onDeathClip, "death");
            anim.AddClip(onScoreClip, "score");

            winnerUI.enabled = false;

            charIconUI = charIconPrefab.DuplicateInstance();
            charIconUI.transform.SetParent(charUIPivot);
            charIconUI.transform.localPosition = Vector3.zero;
            charIconUI.transform.localScale = Vector3.one;
        }

        void HandleScoreReset(PlayerNumber plNumber)
        {
            CheckScoreChange(plNumber);
        }

        void HandleScoreUpdate(PlayerNumber plNumber, int deltaScore)
        {
            // Score events arrive for every player, so each panel filters by its own number; the
            // score animation plays only for gains.
            if(plNumber == this.plNumber && deltaScore>0)
            {
                anim.Play("score");
            }

            CheckScoreChange(plNumber);

            // The winner mark is recomputed on any player's score change, because another player's
            // gain can change who leads.
            winnerUI.enabled = MonoSingleton<MatchController>.I.scoresController.IsWinning(this.plNumber);
        }

        void CheckScoreChange(PlayerNumber plNumber)
        {
            if (plNumber == this.plNumber)
            {
                var state = MonoSingleton<MatchController>.I.scoresController.GetPlayerState(plNumber);
                var score = state.currentScore;
                scoreTextUI.text = score.ToString();
                // A score of zero uses the positive color.
                scoreTextUI.color = score >= 0 ? positiveScoreColor : negativeScoreColor;
            }
        }

        public void SetPlayer(PlayerNumber plNumber)
        {
            this.plNumber = plNumber;
            playerNameTextUI.text = MonoSingleton<GameController>.I.PlayersManager.GetPlayerName(plNumber);

            actor = MonoSingleton<MatchController>.I.actorsController.GetActorOfPlayer(this.plNumber);

            // A player without a fighter gets no panel.
            if (!actor)
            {
                gameObject.SetActive(false);
                return;
            }

            var mConfig = MonoSingleton<GameController>.I.MatchConfig;

            livesTextUI.enabled = mConfig.gmConfig.showLives;
            scoreTextUI.enabled = mConfig.gmConfig.showScore;
            // Shows the game mode's starting score before any score event arrives.
            scoreTextUI.text = mConfig.gmConfig.initialScore.ToString();

            // The cast truncates a fractional startDamage, for example 12.7 to 12.
            SetDamageValue((int)mConfig.gmConfig.startDamage);

            actor.onHurt += HandleActorHurt;
            actor.onDeath += HandleActorDeath;
            actor.onRespawn += HandleActorRespawn;

            RefreshColor();
        }

        void HandleActorHurt(BlowParams blowParams)
        {
            anim.Play("hurt");
            // Restarting stops two count-ups from writing the text at once. The new one starts
            // from current damage minus this hit, so an unfinished earlier count-up jumps straight
            // to that base.
            StopAllCoroutines();
            StartCoroutine(AnimateDamageValueCO(blowParams.actualDamageReceived));
        }

        void HandleActorDeath(ActorMover actor)
        {
            anim.Play("death");
        }

        void HandleActorRespawn()
        {
            MatchConfig mConfig = MonoSingleton<GameController>.I.MatchConfig;
            SetDamageValue((int)mConfig.gmConfig.startDamage);
        }

        void Update()
        {
            livesTextUI.text = actor.Life.CurrentLives.ToString("0");
        }

        IEnumerator AnimateDamageValueCO(float deltaDamage)
        {
            float risingValue = 0;
            int fromValue = Mathf.RoundToInt(actor.Life.CurrentDamage - deltaDamage);
            int toValue = Mathf.RoundToInt(actor.Life.CurrentDamage);

            // Trace from 10 to 14 with speed 3: each step adds 1 and shows 11, 12, 13, 14, waiting
            // 0.2/(3*1), then 0.2/(3*2), and so on, so the steps get faster. Past 10 the step
            // grows to a tenth of risingValue, so large hits speed up. A zero-damage hit skips the
            // loop.
            while (fromValue + risingValue < toValue)
            {
                float add = Mathf.Max(1.0f, 1.0f * (risingValue / 10));
                risingValue += add;
                int shownValue = Mathf.Min(fromValue + (int)risingValue, toValue);
                SetDamageValue(shownValue);

                yield return new WaitForSeconds(0.2f / (risingDamageSpeed * risingValue));
            }

            // Writes the exact final value, which also covers the case where the loop never ran.
            SetDamageValue(toValue);
        }

        void SetDamageValue(int damageValue)
        {
            damageTextUI.text = damageValue.ToString("0") + "<size=40>%</size>";
            foreach (ColorRange range in colorRanges)
            {
                // The color follows actual current damage, not the shown number, so it switches to
                // the final range at the start of the count-up.
                if (actor.Life.CurrentDamage >= range.fromValue)
                {
                    damageTextUI.color = range.color;
                }
            }
        }

        /// <summary>
        /// Only the winner mark is cleared here; the score text is refreshed by score reset events.
        /// </summary>
        public void ResetMatch()
        {
            winnerUI.enabled = false;
        }

        public void RefreshColor()
        {
            Color actorColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(actor);
            coloredBG.SetColor(actorColor);
            charIconUI.Show(plNumber);
        }
    }
}
