/*
 * Draws the requested number of distinct points at random from a sequence, in the order they are
 * drawn.
 */
using System.Collections.Generic;
using System.Linq;
using Arena;
using UnityEngine;

namespace Spawnables.Hazards.AttackTypes.PointsGetter
{
    public class OneLinePointsGetter : IPointsGetter
    {
        public SpawnPoint[] GetSpawnPoints(IEnumerable<SpawnPoint> spawnPoints, int hazardCount)
        {
            var resultSpawnPoints = new List<SpawnPoint>();
            ChooseRandomPoints(spawnPoints, resultSpawnPoints, hazardCount);

            return resultSpawnPoints.ToArray();
        }

        private void ChooseRandomPoints(IEnumerable<SpawnPoint> spawnPoints,
            List<SpawnPoint> resultSpawnPoints, int hazardCount)
        {
            // Works on a copy, so removing picked points never changes the caller's sequence.
            var validSpawnPoints = spawnPoints.ToList();

            for (var i = 0; i < hazardCount; i++)
            {
                var maxCount = validSpawnPoints.Count();
                // Asking for more points than remain leaves an empty list. Random.Range(0, 0) then
                // returns 0, so ElementAt throws. A count of zero or less returns an empty array.
                var randomPointSpawn = validSpawnPoints.ElementAt(Random.Range(0, maxCount));
                resultSpawnPoints.Add(randomPointSpawn);
                // Removing the pick gives sampling without replacement. Remove drops only the
                // first match, so a point listed twice can be drawn twice.
                validSpawnPoints.Remove(randomPointSpawn);
            }
        }
    }
}
