/*
 * Spawns a kill notice for each fighter death that happens while a match is playing, if the game
 * mode shows killers. It subscribes to the death event of every fighter listed at Start, and for
 * each death clones the hidden template notice under the template's parent.
 */
using UnityEngine;

namespace WeldeMex
{
    public class UIKillersArea : MonoBehaviour
    {
        public UIKiller killerPrefab;

        private void Start()
        {
            // The template is hidden before the mode check, so it never appears as a notice
            // itself; UIKiller.Show activates each clone.
            killerPrefab.gameObject.SetActive(false);

            if (!MonoSingleton<GameController>.I.MatchConfig.gmConfig.showKillers)
            {
                gameObject.SetActive(false);
                return;
            }

            foreach (ActorMover actor in MonoSingleton<MatchController>.I.actorsController.Actors)
            {
                actor.onDeath += HandleDeath;
            }
        }

        void HandleDeath(ActorMover actor)
        {
            // Deaths while no match is playing produce no notice.
            if (!MonoSingleton<MatchController>.I.IsPlaying)
            {
                return;
            }

            PlayerNumber victim = actor.playerNumber;
            // When the killer equals the victim, UIKiller shows the self-kill text.
            PlayerNumber killer = actor.Life.KillerPlayer;

            SpawnNewKillerUI(killer, victim);
        }

        void SpawnNewKillerUI(PlayerNumber killer, PlayerNumber victim)
        {
            GameObject newObj = GameObject.Instantiate(killerPrefab.gameObject, killerPrefab.transform.parent);
            UIKiller killerUI = newObj.GetComponent<UIKiller>();
            killerUI.Show(killer, victim);
        }
    }
}
