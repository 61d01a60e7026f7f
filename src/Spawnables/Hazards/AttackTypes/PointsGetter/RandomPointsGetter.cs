/*
 * Chooses hazardCount spawn points split between two pools, the top/bottom points and the
 * left/right points, picking at random within each pool. No two top/bottom picks share a column,
 * and no two side picks share a row.
 */
using System.Collections.Generic;
using System.Linq;
using Arena;
using UnityEngine;

namespace Spawnables.Hazards.AttackTypes.PointsGetter {
  public class RandomPointsGetter : IPointsGetter {
    public SpawnPoint[] GetSpawnPoints(IEnumerable<SpawnPoint> spawnPoints, int hazardCount) {
      var spawnPointsLeftRight = new List<SpawnPoint>();
      var spawnPointsTopBottom = new List<SpawnPoint>();
      var spawnPointList = spawnPoints as IList<SpawnPoint> ?? spawnPoints.ToList();
      
      spawnPointsTopBottom.AddRange(spawnPointList.Where(sp => sp.spawnLine == SpawnPoint.SpawnLine.Top || sp.spawnLine == SpawnPoint.SpawnLine.Bottom));
      spawnPointsLeftRight.AddRange(spawnPointList.Where(sp => sp.spawnLine == SpawnPoint.SpawnLine.Left || sp.spawnLine == SpawnPoint.SpawnLine.Right));

      // Unity's integer Range excludes its maximum, so for hazardCount 5 this yields 1 to 3
      // top/bottom hazards, and the side count takes the remaining 4 to 2.
      var topBottomHazardCount = Random.Range(1, hazardCount - 1);
      var sideHazardCount = hazardCount - topBottomHazardCount;
      var spawnPointsToReturn = new List<SpawnPoint>();

      for (var attempt = 0; attempt < topBottomHazardCount; attempt++) {
        var spawnPoint = spawnPointsTopBottom[Random.Range(0, spawnPointsTopBottom.Count)];

        spawnPointsToReturn.Add(spawnPoint);
        // Dropping the chosen column keeps later picks out of it, so the top/bottom points must
        // span at least topBottomHazardCount distinct columns.
        spawnPointsTopBottom = spawnPointsTopBottom.Where(sp => sp.column != spawnPoint.column).ToList();
      }

      for (var attempt = 0; attempt < sideHazardCount; attempt++) {
        var spawnPoint = spawnPointsLeftRight[Random.Range(0, spawnPointsLeftRight.Count)];

        spawnPointsToReturn.Add(spawnPoint);
        // Same rule for the sides, applied by row.
        spawnPointsLeftRight = spawnPointsLeftRight.Where(sp => sp.row != spawnPoint.row).ToList();
      }

      return spawnPointsToReturn.ToArray();
    }
  }
}
