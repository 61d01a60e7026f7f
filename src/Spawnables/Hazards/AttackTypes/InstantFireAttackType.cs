/*
 * Fires quick volleys where each attack picks its own random side and places a fixed count of
 * hazards there. It warns for 80% of the delay and fires after that. The delay is always
 * minAttackDelay, so attack notifications lower only highlighterTimeMultiplier. Wave notifications
 * still add attacks per pass and lower minAttackDelay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Arena;
using Spawnables.Hazards.AttackTypes.PointsGetter;
using Spawnables.Hazards.Object;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Spawnables.Hazards.AttackTypes
{
    public class InstantFireAttackType : HazardAttackType
    {
        private HazardManager hazardManager;
        /// <summary>
        /// Starts at 1.45 and drops by attackDelayReduceRate per attack notification, clamped at
        /// 1.0. For example, with a rate of 0.2 it goes 1.25, 1.05, then 1.0.
        /// </summary>
        private float highlighterTimeMultiplier = 1.45f;

        private IPointsGetter _pointsGetter;

        private int count = 1;
        /// <summary>
        /// The count starts at 1 and becomes 2 once a pass starts with AttackCount at 80 or more.
        /// It never goes back down.
        /// </summary>
        public override int currentHazardCount => count;
        /// <summary>
        /// Overrides the base delay logic, so only wave reductions of minAttackDelay change the
        /// timing.
        /// </summary>
        public override float currentAttackDelay => minAttackDelay;

        protected override IPointsGetter PointsGetter => _pointsGetter ?? (_pointsGetter = new OneLinePointsGetter());

        protected override void HazardManagerOnAttackSpawn()
        {
            if (firstSpawn)
            {
                firstSpawn = false;
            }

            if (highlighterTimeMultiplier - attackDelayReduceRate > 1.0f)
            {
                highlighterTimeMultiplier -= attackDelayReduceRate;
            }
            else
            {
                highlighterTimeMultiplier = 1.0f;
            }
        }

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
            }
        }

        public override IEnumerator SpawnHazards()
        {
            // Checked once when a pass starts, so a pass that crosses 80 attacks keeps single
            // hazards until the next pass.
            if (count == 1 && HazardManager.AttackCount.Value >= 80)
            {
                count++;
            }
            var attackCountSubscription = HazardManager.AttackCount.Select(x => x > 0)
                .Subscribe(_ => HazardManagerOnAttackSpawn());
            var waveCountSubscription =
                HazardManager.WaveCount.Select(x => x > 0).Subscribe(_ => ArenaOnWaveSpawn());

            for (var i = 0; i < WaveAttackCount; i++)
            {
                // The side is drawn again for every attack, unlike the one-line attack, which
                // picks one side per pass.
                var attackLine = Random.Range(0, 4);

                IEnumerable<SpawnPoint> line = null;
                SpawnPoint[] points = null;

                switch (attackLine)
                {
                    case 0:
                        line = SpawnPoints.Where(sp => sp.spawnLine == SpawnPoint.SpawnLine.Top);
                        break;
                    case 1:
                        line = SpawnPoints.Where(sp => sp.spawnLine == SpawnPoint.SpawnLine.Bottom);
                        break;
                    case 2:
                        line = SpawnPoints.Where(sp => sp.spawnLine == SpawnPoint.SpawnLine.Left);
                        break;
                    case 3:
                        line = SpawnPoints.Where(sp => sp.spawnLine == SpawnPoint.SpawnLine.Right);
                        break;
                }

                points = PointsGetter.GetSpawnPoints(line.ToArray(), currentHazardCount);
                yield return ShowHighlights(points);

                foreach (var point in points)
                {
                    // Signals the manager once per hazard rather than once per attack, so a count
                    // of 2 raises two notifications.
                    HazardManager.FireAttackSpawn();
                    var hazard = Instantiate(HazardManager.CurrentRound.Value.hazard,
                        point.transform.position,
                        point.transform.rotation);
                    foreach (var postExecutor in postExecutors)
                    {
                        postExecutor.Execute(hazard, HazardManager.CurrentRound.Value.CurrentAttackType);
                    }
                }

                foreach (var postExecutor in postExecutors)
                {
                    postExecutor.Reset();
                }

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
            }

            // For example, with minAttackDelay 1 the warning lasts 0.8 s, and the coroutine then
            // waits a further 1 s before the next attack.
            yield return new WaitForSeconds(currentAttackDelay * 0.8f);

            foreach (var highlight in highlights)
            {
                Destroy(highlight);
            }
        }

        private float CalculateRate(float number, float percentRate, int count)
        {
            var result = number;

            for (var i = 1; i < count; i++)
            {
                result *= percentRate;
            }

            return result;
        }
    }
}
