/*
 * Uses the base pass and highlights with random points. It tunes the delays the same way as the
 * staggered fire attack, but without a stagger interval.
 */
using Spawnables.Hazards.AttackTypes.PointsGetter;

namespace Spawnables.Hazards.AttackTypes
{
    public class HazardRandomLinesAttack : HazardAttackType
    {
        private RandomPointsGetter _pointsGetter;

        protected override IPointsGetter PointsGetter => _pointsGetter ?? (_pointsGetter = new RandomPointsGetter());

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
        /// Wave changes are skipped until an attack notification clears firstSpawn. After that,
        /// each wave adds an attack up to the cap and lowers minAttackDelay while it would stay
        /// above criticalAttackDelay.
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
