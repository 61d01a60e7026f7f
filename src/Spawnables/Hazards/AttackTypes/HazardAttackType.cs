/*
 * Defines a ScriptableObject base for hazard attack patterns whose public tuning fields are
 * changed at runtime by the subclasses. SpawnHazards drives one pass: for each wave attack it
 * signals the hazard manager, picks points through the subclass's PointsGetter, waits for
 * ShowHighlights to flash warnings, then spawns the round's hazard at each point and runs every
 * post-executor on it. Subclasses supply the point strategy and the two handlers that tune counts
 * and delays while the pass is subscribed.
 */
using System.Collections;
using System.Collections.Generic;
using Arena;
using Spawnables.Hazards.AttackTypes.PointsGetter;
using Spawnables.Hazards.Object;
using Spawnables.Hazards.PostExecuters;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Spawnables.Hazards.AttackTypes
{
    public abstract class HazardAttackType : ScriptableObject
    {
        public string description;

        protected int currentWaveCount;
        protected int _currentHazardCount;
        protected float _currentAttackDelay;

        [SerializeField] private bool overrideSpawnPoints;
        [SerializeField] private SpawnPoint[] spawnPoints;

        public bool disabled;

        public int minHazardCount;
        public int maxHazardCount;
        public float minAttackDelay;
        public float maxAttackDelay;
        public float criticalAttackDelay;
        public int minAttacksPerWave;
        public int maxAttacksPerWave;
        public float attackDelayReduceRate;
        public float waveMinTimeReduceRate;
        public float wavePercentReduceRate;
        public float waveBreakTime;
        public int timesToExecute;
        public int executionOrder;

        [SerializeField] protected PostExecuters.PostExecuter[] postExecutors;

        protected abstract void HazardManagerOnAttackSpawn();
        protected abstract void ArenaOnWaveSpawn();

        protected abstract IPointsGetter PointsGetter { get; }

        protected bool firstSpawn = true;

        public bool OverrideSpawnPoints
        {
            get { return overrideSpawnPoints; }
            set { overrideSpawnPoints = value; }
        }

        public SpawnPoint[] SpawnPoints
        {
            // With the override off, the hazard manager's spawn points are used, and the
            // serialized array is ignored.
            get => OverrideSpawnPoints ? spawnPoints : HazardManager.spawnPoints;
            set { spawnPoints = value; }
        }

        public int TimesToExecute
        {
            get { return timesToExecute; }
            set { timesToExecute = value; }
        }

        /// <summary>
        /// Reading this advances state. The first read returns minHazardCount, and each later read
        /// adds one until maxHazardCount is reached, after which reads return a random count. For
        /// example, min 2 and max 4 give 2, 3, 4, then 2 or 3.
        /// </summary>
        public virtual int currentHazardCount
        {
            get
            {
                // Zero marks the count as unset, so a minHazardCount of 0 is stored back as 0 and
                // every read returns 0.
                if (_currentHazardCount == 0)
                {
                    _currentHazardCount = minHazardCount;
                    return _currentHazardCount;
                }

                // For integers this is a plain inequality test.
                if (System.Math.Abs(_currentHazardCount - maxHazardCount) > 0.1f)
                {
                    _currentHazardCount++;
                    return _currentHazardCount;
                }

                // Unity's integer Random.Range excludes its upper bound, so maxHazardCount itself
                // is not drawn here.
                return Random.Range(minHazardCount, maxHazardCount);
            }
            protected set => _currentHazardCount = value;
        }

        public virtual float currentAttackDelay
        {
            get
            {
                // A value near zero counts as unset and is replaced by maxAttackDelay, so setting
                // the delay to 0 restarts it at the maximum on the next read.
                if (System.Math.Abs(_currentAttackDelay) < 0.1f)
                {
                    _currentAttackDelay = maxAttackDelay;
                }

                return _currentAttackDelay;
            }
            set => _currentAttackDelay = value;
        }

        protected HazardManager HazardManager { get; set; }

        public virtual int WaveAttackCount { get; set; }

        /// <summary>
        /// The manager reference is read once here, and every later call goes through it.
        /// </summary>
        private void Awake()
        {
            HazardManager = HazardManager.Instance;
            WaveAttackCount = minAttacksPerWave;
        }

        public virtual IEnumerator SpawnHazards()
        {
            // Select only maps each value to a bool that the handler ignores, so every value
            // pushed on AttackCount or WaveCount, zero included, runs the handler. The
            // subscriptions live only while this pass runs.
            var attackCountSubscription = HazardManager.AttackCount.Select(x => x > 0)
                .Subscribe(_ => HazardManagerOnAttackSpawn());
            var waveCountSubscription =
                HazardManager.WaveCount.Select(x => x > 0).Subscribe(_ => ArenaOnWaveSpawn());

            for (var i = 0; i < WaveAttackCount; i++)
            {
                HazardManager.FireAttackSpawn();
                var points = PointsGetter.GetSpawnPoints(SpawnPoints, currentHazardCount);
                // Yielding the nested enumerator makes the coroutine wait until all highlights are
                // removed before spawning.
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

                // Post-executors are reset once per attack, after all of its hazards have been
                // passed to them.
                foreach (var postExecutor in postExecutors)
                {
                    postExecutor.Reset();
                }

                yield return new WaitForSeconds(currentAttackDelay);
            }


            attackCountSubscription.Dispose();
            waveCountSubscription.Dispose();
        }

        public virtual IEnumerator ShowHighlights(params SpawnPoint[] points)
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

            // Highlights stay for 70% of the current delay; for example, a delay of 2 keeps them
            // for 1.4 s.
            yield return new WaitForSeconds(currentAttackDelay - currentAttackDelay * 0.3f);

            foreach (var highlight in highlights)
            {
                Destroy(highlight);
            }
        }
    }
}
