/*
 * Fires every hazard of a pass from a single side, chosen at random when the pass starts. The
 * first attack after a wave notification uses a fixed, growing count and a fixed 1.2 s warning.
 * Later attacks use a random count and 70% of the delay. Each finished pass raises the starting
 * count and TimesToExecute up to small caps.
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
    public class HazardOneLineAttack : HazardAttackType
    {
        private IPointsGetter _pointsGetter;
        /// <summary>
        /// Set by each wave notification after the first and cleared in ShowHighlights. It selects
        /// both the count and the warning time of the next attack.
        /// </summary>
        private bool _firstAttack = true;
        /// <summary>
        /// Count for the first attack after a wave. It grows by one per finished pass, from 3 up to
        /// _endWithCount.
        /// </summary>
        private int _startWithCount = 3;
        private int _endWithCount = 5;

        public override int currentHazardCount
        {
            get
            {
                if (_firstAttack)
                {
                    return _startWithCount;
                }

                return Random.Range(minHazardCount, maxHazardCount);
            }
            protected set => _currentHazardCount = value;
        }

        protected override IPointsGetter PointsGetter => _pointsGetter ?? (_pointsGetter = new OneLinePointsGetter());

        /// <summary>
        /// firstSpawn is shared with ArenaOnWaveSpawn, and both handlers return after clearing it.
        /// Whichever notification comes first is consumed without any effect.
        /// </summary>
        protected override void HazardManagerOnAttackSpawn()
        {
            if (firstSpawn)
            {
                firstSpawn = false;
                return;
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

        protected override void ArenaOnWaveSpawn()
        {
            if (firstSpawn)
            {
                firstSpawn = false;
                return;
            }

            if (WaveAttackCount < maxAttacksPerWave)
            {
                WaveAttackCount++;
            }

            // Makes the next attack use _startWithCount and the 1.2 s warning again.
            _firstAttack = true;

            var rate = CalculateRate(waveMinTimeReduceRate, wavePercentReduceRate, HazardManager.WaveCount.Value);
            if (minAttackDelay - rate > criticalAttackDelay)
            {
                minAttackDelay -= rate;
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

        public override IEnumerator SpawnHazards()
        {
            var attackCountSubscription = HazardManager.AttackCount.Select(x => x > 0)
                .Subscribe(_ => HazardManagerOnAttackSpawn());
            var waveCountSubscription =
                HazardManager.WaveCount.Select(x => x > 0).Subscribe(_ => ArenaOnWaveSpawn());

            // Unity's integer Random.Range gives 0 to 3, so one of the four cases always assigns
            // line.
            var attackLine = Random.Range(0, 4);

            IEnumerable<SpawnPoint> line = null;
            SpawnPoint[] points = null;

            switch (attackLine)
            {
                case 0:
                    // Where is lazy, so the filter runs again over SpawnPoints on each
                    // GetSpawnPoints call.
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

            for (var i = 0; i < WaveAttackCount; i++)
            {
                HazardManager.FireAttackSpawn();
                // The count must be read before ShowHighlights, because ShowHighlights clears
                // _firstAttack. Reversing the order would lose the starting count.
                points = PointsGetter.GetSpawnPoints(line, currentHazardCount);
                yield return ShowHighlights(points);

                foreach (var point in points)
                {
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

            // The starting count grows only after a whole pass, so later waves open with 4 and
            // then 5 hazards.
            if (_startWithCount < _endWithCount)
            {
                _startWithCount++;
            }

            attackCountSubscription.Dispose();
            waveCountSubscription.Dispose();


            // TimesToExecute grows in steps of 2 while below 5; for example 1 becomes 3 and then
            // 5, and 4 becomes 6.
            if (TimesToExecute < 5)
            {
                TimesToExecute += 2;
            }
        }


        public override IEnumerator ShowHighlights(SpawnPoint[] points)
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

            // The first attack after a wave gets a fixed 1.2 s warning whatever the delay is.
            if (_firstAttack)
            {
                _firstAttack = false;
                yield return new WaitForSeconds(1.2f);
            }
            else
            {
                yield return new WaitForSeconds(currentAttackDelay - currentAttackDelay * 0.3f);
            }


            foreach (var highlight in highlights)
            {
                Destroy(highlight);
            }
        }
    }
}
