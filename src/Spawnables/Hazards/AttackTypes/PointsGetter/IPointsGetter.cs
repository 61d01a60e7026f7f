/*
 * Picks an array of spawn points from candidate points, given a hazard count.
 */
using System.Collections.Generic;
using Arena;

namespace Spawnables.Hazards.AttackTypes.PointsGetter
{
    public interface IPointsGetter
    {
        SpawnPoint[] GetSpawnPoints(IEnumerable<SpawnPoint> spawnPoints, int hazardCount);
    }
}
