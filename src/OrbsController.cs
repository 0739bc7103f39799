/*
 * Spawns power orbs during a match when the game mode enables them. On match start a coroutine
 * waits the first delay and spawns one orb. Before the next delay and spawn it waits until no orb
 * is on the field and no actor has a power active. Each orb gets a power type and a spawn point
 * picked by weight, steering away from the previous choice. It is tracked in spawnedOrbs and as a
 * camera target until it is picked up or the match ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace WeldeMex
{
    /// <summary>
    /// Relative weight for one power type, passed to the weighted pick in SpawnOrb.
    /// </summary>
    [Serializable]
    public class PowerTypeSpawnConfig
    {
        public PowerType powerType;
        public float weight = 1.0f;
    }

    public class OrbsController : MonoBehaviour
    {
        [SerializeField]
        public PowerOrb orbPrefab;

        private List<PowerTypeSpawnConfig> availablePowerTypes;
        private SpawnPoint lastSpawnPointUsed;
        /// <summary>
        /// Defaults used only until Initialise copies the mode's values.
        /// </summary>
        private int timeForFirstSpawn = 10;
        private int timeForNextSpawn = 20;
        private List<PowerOrb> spawnedOrbs = new List<PowerOrb>();
        private PowerType lastPowerTypeUsed = PowerType.NONE;

        public void Initialise(MatchConfig matchConfig)
        {
            // With orbs disabled no handlers are registered, so no orb spawns in this match.
            if (!matchConfig.gmConfig.enableOrbs)
                return;

            availablePowerTypes = matchConfig.arenaConfig.availablePowerTypes;
            timeForFirstSpawn = matchConfig.gmConfig.timeForFirstSpawn;
            timeForNextSpawn = matchConfig.gmConfig.timeForNextSpawn;

            MatchController.I.onStartMatch += HandleStartMatch;
            MatchController.I.onEndMatch += HandleEndMatch;
        }

        void HandleStartMatch()
        {
            StartCoroutine(SpawnOrbsCO());
        }

        void HandleEndMatch()
        {
            // StopAllCoroutines ends the spawn loop, along with any other coroutine running on
            // this component.
            StopAllCoroutines();
            DespawnAllOrbs();
        }

        void DespawnAllOrbs()
        {
            // Walks backwards because each orb is removed from the list inside the loop.
            for (int i = spawnedOrbs.Count - 1; i >= 0; i--)
            {
                var orb = spawnedOrbs[i];
                CameraController.I.RemoveTargetTransform(orb.transform);
                spawnedOrbs.Remove(orb);
                orb.CleanUp();
            }
        }

        IEnumerator SpawnOrbsCO()
        {
            yield return new WaitForSeconds(timeForFirstSpawn);

            while (true)
            {
                SpawnOrb();

                while (spawnedOrbs.Count > 0 || MatchController.I.actorsController.Actors.Any(a => a.PowerHandler.HasAnyPowerActive()))
                {
                    yield return null;
                }

                yield return new WaitForSeconds(timeForNextSpawn);
            }
        }

        void HandleOrbPickUp(PowerOrb powerOrb)
        {
            CameraController.I.RemoveTargetTransform(powerOrb.transform);
            spawnedOrbs.Remove(powerOrb);
        }

        PowerOrb SpawnOrb()
        {
            // The last power type gets weight 0 so it is not repeated. If every weight is then
            // near zero, as with a single type that was just used, a uniform random pick over all
            // types runs instead and may repeat it. Types A at 1 and B at 3, with A used last,
            // give weights 0 and 3.
            float[] availablePowerWeights = new float[availablePowerTypes.Count];
            for (int i = 0; i < availablePowerTypes.Count; i++)
            {
                if (availablePowerTypes[i].powerType == lastPowerTypeUsed)
                {
                    availablePowerWeights[i] = 0;
                }
                else
                {
                    availablePowerWeights[i] = availablePowerTypes[i].weight;
                }
            }

            PowerTypeSpawnConfig selectedPowerTypeConfig = null;
            if (Math.Abs(availablePowerWeights.Sum()) < Mathf.Epsilon)
            {
                selectedPowerTypeConfig = availablePowerTypes.ChooseOneRandomly();
            }
            else
            {
                selectedPowerTypeConfig = availablePowerTypes.ChooseOneWeighted(availablePowerWeights);
            }

            lastPowerTypeUsed = selectedPowerTypeConfig.powerType;

            var orbGO = Instantiate(orbPrefab.gameObject);
            var orb = orbGO.GetComponent<PowerOrb>();

            orb.SetPrefab(LoadPowerBehaviour(selectedPowerTypeConfig.powerType));

            var allSpawnPoints = MatchController.I.spawnPointsController.GetOrbSpawnPoints();
            // Weight is the squared distance to the nearest actor, so points far from everyone
            // weigh more: distances 2 and 4 give 4 and 16. The previous point gets 0, with the
            // same random fallback when all weights are near zero.
            float[] weights = new float[allSpawnPoints.Count];
            for (int i = 0; i < allSpawnPoints.Count; i++)
            {
                var spawnPoint = allSpawnPoints[i];

                if (spawnPoint == lastSpawnPointUsed)
                {
                    weights[i] = 0;
                }
                else
                {
                    weights[i] = (ActorsController.I.GetClosestActor(spawnPoint.transform.position).transform.position - spawnPoint.transform.position).sqrMagnitude;
                }
            }

            SpawnPoint selectedSpawnPoint;
            if (Math.Abs(weights.Sum()) < Mathf.Epsilon)
            {
                selectedSpawnPoint = allSpawnPoints.ChooseOneRandomly();
            }
            else
            {
                selectedSpawnPoint = allSpawnPoints.ChooseOneWeighted(weights);
            }

            orbGO.transform.position = selectedSpawnPoint.transform.position;
            lastSpawnPointUsed = selectedSpawnPoint;

            // Registered before Spawn, so a pickup at any time afterwards removes the orb from
            // tracking.
            orb.onPickUp += HandleOrbPickUp;
            spawnedOrbs.Add(orb);

            CameraController.I.AddTargetTransform(orb.transform);
            orb.Spawn();

            return orb;
        }

        PowerBehaviour LoadPowerBehaviour(PowerType powerType)
        {
            // The path is built from the enum name, so each power type needs a Resources prefab
            // named after it with the -PowerBehaviour suffix; a missing one throws.
            var prefab = Resources.Load<GameObject>("Prefabs/PowerBehaviours/" + powerType + "-PowerBehaviour");
            if (prefab == null)
            {
                throw new Exception("Could not load power " + powerType);
            }

            return prefab.GetComponent<PowerBehaviour>();
        }
    }
}
