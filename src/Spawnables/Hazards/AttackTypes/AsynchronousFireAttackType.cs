/*
 * Runs a staggered fire attack: the chosen points are highlighted one after another, and then the
 * highlights are swapped for hazards one after another in the same order. SpawnHazards runs one
 * pass per wave attack, taking random points and handing them to ShowHighlights, which does both
 * the warning and the spawning. While a pass runs, attack and wave notifications from the hazard
 * manager shorten the delays, and each wave also shortens the stagger.
 */
using System.Collections;
using System.Collections.Generic;
using Arena;
using Spawnables.Hazards.AttackTypes.PointsGetter;
using UniRx;
using UnityEngine;

namespace Spawnables.Hazards.AttackTypes
{
    public class AsynchronousFireAttackType : HazardAttackType
    {
        /// <summary>
        /// Gap between consecutive highlights and between consecutive hazards. Each wave reduction
        /// cuts it by half the amount taken from minAttackDelay.
        /// </summary>
        [SerializeField] private float asyncTime;
        private IPointsGetter _pointsGetter;

        protected override IPointsGetter PointsGetter => _pointsGetter ?? (_pointsGetter = new RandomPointsGetter());

        /// <summary>
        /// Shortens the attack delay by attackDelayReduceRate, clamped to minAttackDelay. For
        /// example, with delay 2, reduce 0.25 and min 1 the delay becomes 1.75, while at 1.2 it
        /// would drop to 0.95, so it is set to 1. The first call clears firstSpawn and still
        /// applies the reduction.
        /// </summary>
        protected override void HazardManagerOnAttackSpawn()
        {
            if (firstSpawn)
            {
                firstSpawn = false;
            }

            if (currentAttackDelay - attackDelayReduceRate > minAttackDelay)
            {
                currentAttackDelay -= attackDelayReduceRate;
            }
            else
            {
                currentAttackDelay = minAttackDelay;
            }
        }

        /// <summary>
        /// Wave changes wait until an attack notification has cleared firstSpawn. After that, each
        /// wave adds one attack per pass, up to maxAttacksPerWave. It lowers minAttackDelay and
        /// asyncTime only while minAttackDelay would stay above criticalAttackDelay.
        /// </summary>
        protected override void ArenaOnWaveSpawn()
        {
            if (firstSpawn)
            {
                return;
            }

            if (WaveAttackCount < maxAttacksPerWave)
            {
                WaveAttackCount++;
            }

            var rate = CalculateRate(waveMinTimeReduceRate, wavePercentReduceRate, HazardManager.WaveCount.Value);
            if (minAttackDelay - rate > criticalAttackDelay)
            {
                minAttackDelay -= rate;
                asyncTime -= rate / 2;
            }
        }

        /// <summary>
        /// Returns number times percentRate to the power count - 1, so the reduction decays as
        /// waves go on. For example, 0.2, 0.9 and wave 3 give 0.2 × 0.9 × 0.9 = 0.162, and a count
        /// of 1 or less returns number unchanged.
        /// </summary>
        private float CalculateRate(float number, float percentRate, int count)
        {
            var result = number;

            for (var i = 1; i < count; i++)
            {
                result *= percentRate;
            }

            return result;
        }

        public override IEnumerator SpawnHazards()
        {
            var attackCountSubscription = HazardManager.AttackCount.Select(x => x > 0)
                .Subscribe(_ => HazardManagerOnAttackSpawn());
            var waveCountSubscription =
                HazardManager.WaveCount.Select(x => x > 0).Subscribe(_ => ArenaOnWaveSpawn());

            for (var i = 0; i < WaveAttackCount; i++)
            {
                var points = PointsGetter.GetSpawnPoints(SpawnPoints, currentHazardCount);
                yield return ShowHighlights(points);

                yield return new WaitForSeconds(currentAttackDelay);
            }


            attackCountSubscription.Dispose();
            waveCountSubscription.Dispose();
        }

        public override IEnumerator ShowHighlights(params SpawnPoint[] points)
        {
            var highlights = new List<GameObject>();

            foreach (var hazardAttackPoint in points)
            {
                // FireAttackSpawn is raised once per highlighted point here, not once per attack.
                HazardManager.FireAttackSpawn();

                var currentRound = HazardManager.CurrentRound;
                var pointTransform = hazardAttackPoint.transform;
                var highlightPoint = Instantiate(currentRound.Value.highLighter, pointTransform.position,
                    Quaternion.identity);
                var highlightPointSpriteRenderer = highlightPoint.GetComponent<SpriteRenderer>();
                if (hazardAttackPoint.spawnLine == SpawnPoint.SpawnLine.Top ||
                    hazardAttackPoint.spawnLine == SpawnPoint.SpawnLine.Right)
                {
                    highlightPointSpriteRenderer.sprite = currentRound.Value.topRightHighLighter;
                }
                else if (hazardAttackPoint.spawnLine == SpawnPoint.SpawnLine.Bottom ||
                         hazardAttackPoint.spawnLine == SpawnPoint.SpawnLine.Left)
                {
                    highlightPointSpriteRenderer.sprite = currentRound.Value.bottomLeftHighLighter;
                }

                highlightPointSpriteRenderer.enabled = true;

                highlights.Add(highlightPoint);

                yield return new WaitForSeconds(asyncTime);
            }


            // Trace with three points and asyncTime 0.2: highlights appear at 0, 0.2 and 0.4 s,
            // and the last wait ends at 0.6 s. Hazards then replace them at 0.8, 1.0 and 1.2 s,
            // with the post-executors run and reset for each hazard.
            for (var i = 0; i < highlights.Count; i++)
            {
                yield return new WaitForSeconds(asyncTime);

                Destroy(highlights[i]);
                var hazard = Instantiate(HazardManager.CurrentRound.Value.hazard,
                    points[i].transform.position,
                    points[i].transform.rotation);

                foreach (var postExecutor in postExecutors)
                {
                    postExecutor.Execute(hazard, HazardManager.CurrentRound.Value.CurrentAttackType);
                }
                
                foreach (var postExecutor in postExecutors)
                {
                    postExecutor.Reset();
                }
            }
        }
    }
}
