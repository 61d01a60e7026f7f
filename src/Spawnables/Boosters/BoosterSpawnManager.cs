/*
 * Picks a booster to spawn uniformly at random; the int Range upper bound is exclusive, so the
 * index is 0 to Count-1.
 */
using UnityEngine;

namespace Spawnables.Boosters
{
    public class BoosterSpawnManager : SpawnablesManager
    {
        public const string Tag = "BoosterSpawnManager";

        protected override SpawnableBase GetSpawnable()
        {
            return spawnables[UnityEngine.Random.Range(0, spawnables.Count)];
        }
    }
}
