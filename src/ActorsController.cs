using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using AndroidTV;

namespace WeldeMex
{
    public class ActorsController : MonoBehaviour
    {

        private static ActorsController _instance;
        private List<ActorMover> allActors = new List<ActorMover>();

        public ActorMover actorToSpawn;
        public Action<ActorMover> onActorSpawned;

        private MatchConfig matchConfig;

        public static ActorsController I
        {
            get { return _instance; }
        }

        public int NPlayingActors
        {
            get
            {
                return allActors.Count;
            }
        }

        /// <summary>
        /// Yields lazily from the live list, so adding actors (as SpawnMatchActors does) while a
        /// caller is still enumerating throws InvalidOperationException.
        /// </summary>
        public IEnumerable<ActorMover> Actors
        {
            get
            {
                foreach (var a in allActors)
                {
                    yield return a;
                }
            }
        }

        public void Initialise(MatchConfig matchConfig)
        {
            this.matchConfig = matchConfig;

            _instance = this;

            GameController.I.ConnectionsManager.OnPlayersConnectionUpdate += HandlePlayersConnectionUpdate;
        }

        void OnDestroy()
        {
            GameController.I.ConnectionsManager.OnPlayersConnectionUpdate -= HandlePlayersConnectionUpdate;
        }

        void HandlePlayersConnectionUpdate()
        {
            foreach(var a in allActors)
            {
                // Assumes every spawned actor carries an ActorColorer component.
                a.GetComponent<ActorColorer>().RefreshIdentificationColor();
            }
        }

        public void SpawnMatchActors()
        {
            foreach(var pl in GameController.I.ConnectionsManager.GetAllPlayingPlayerConfigs())
            {
                var a = Instantiate(actorToSpawn);
                var actorMover = a.GetComponent<ActorMover>();
                actorMover.playerNumber = pl.PlayerNumber;
                actorMover.teamNumber = pl.teamNumber;

                // Only players with index above 0 can become AI, and only while the
                // performance-test flag is on, so index 0 always stays human-controlled.
                actorMover.aiControlled = (pl.PlayerIndex > 0 && AndroidTVManager.I.testPerformance);

                // The character data is initialised before being handed to the actor in
                // SetCharacter.
                pl.chosenCharacter.InitialiseData();
                actorMover.SetCharacter(pl.chosenCharacter);
                actorMover.mCfg = matchConfig;

                // The actor joins the list before its own Initialise and before onActorSpawned
                // fire, so lookups made from either already find it.
                allActors.Add(actorMover);
                actorMover.Initialise();

                if (onActorSpawned != null)
                    onActorSpawned(actorMover);
            }
        }

        // Get the Spawn Point where the furthest player is 
        public SpawnPoint GetSpawnPoint(PlayerNumber playerNumber, TeamNumber teamNumber)
        {
            // Picks the spawn point whose nearest actor is farthest away. Example: if spawn A's
            // nearest actor is at squared distance 4 and spawn B's is at 9, B is returned. Squared
            // distances keep the same order as real ones without a square root. At least one actor
            // must already be spawned, because GetClosest returns null on an empty list.
            var spps = MatchController.I.spawnPointsController.GetPlayerSpawnPoints(playerNumber, teamNumber);

            // Any() enumerates the spawn points once, and the loop enumerates them again.
            if (!spps.Any()) throw new Exception("No spawn points found for player " + playerNumber);

            // Starting at negative infinity means the first spawn point is always taken. Because
            // the comparison below is strict, ties keep the earlier point.
            float furthestDistance = float.NegativeInfinity;
            SpawnPoint furthest = null;

            foreach (var spp in spps)
            {
                var closest = this.GetClosest(allActors, spp.transform.position);
                var d = (closest.transform.position - spp.transform.position).sqrMagnitude;

                if (d > furthestDistance)
                {
                    furthestDistance = d;
                    furthest = spp;
                }
            }

            return furthest;
        }

        /// <summary>
        /// Linear scan by squared distance. It returns null for an empty sequence, and on ties the
        /// first actor found wins.
        /// </summary>
        ActorMover GetClosest(IEnumerable<ActorMover> actors, Vector3 pos)
        {
            ActorMover closestActor = null;

            float closestDistance = float.PositiveInfinity;

            foreach (var a in actors)
            {
                var dist = (a.transform.position - pos).sqrMagnitude;
                if (dist < closestDistance)
                {
                    closestActor = a;
                    closestDistance = dist;
                }
            }

            return closestActor;
        }

        public ActorMover GetClosestActor(Vector3 pos)
        {
            return GetClosest(allActors, pos);
        }

        /// <summary>
        /// The Vector2 is widened to a Vector3 with z = 0, so an actor's z position still counts
        /// toward its distance.
        /// </summary>
        public ActorMover GetClosestActorOfTeam(Vector2 pos, TeamNumber teamNumber)
        {
            return GetClosest(allActors.Where(a => a.teamNumber == teamNumber), pos);
        }

        public ActorMover GetClosestActorNotOfTeam(Vector2 pos, TeamNumber teamNumber)
        {
            return GetClosest(allActors.Where(a => a.teamNumber != teamNumber), pos);
        }

        public ActorMover GetClosestActorNotMe(Vector2 pos, PlayerNumber playerNumber)
        {
            // Excludes only the given player's actor. Teammates remain candidates.
            return GetClosest(allActors.Where(a => a.playerNumber != playerNumber), pos);
        }

        public ActorMover GetActorOfPlayer(PlayerNumber playerNumber)
        {
            // Returns null when no actor belongs to that player.
            return Actors.FirstOrDefault(a => a.playerNumber == playerNumber);
        }

        public IEnumerable<ActorMover> GetActorsOfTeam(TeamNumber teamNumber)
        {
            return Actors.Where(a => a.teamNumber == teamNumber);
        }
    }
}
