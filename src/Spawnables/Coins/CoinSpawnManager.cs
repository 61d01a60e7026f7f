/*
 * Chooses which coin to spawn. Range(0, 100) yields 0 to 99, so 95 to 99 selects spawnables[1], a
 * 5% chance, and every other value selects spawnables[0].
 */
using UnityEngine;

namespace Spawnables.Coins
{
    public class CoinSpawnManager : SpawnablesManager
    {
        public const string Tag = "CoinSpawnManager";

        protected override SpawnableBase GetSpawnable()
        {
            var rand = Random.Range(0, 100);
            if (rand >= 95)
            {
                return spawnables[1];
            }
            return spawnables[0];
        }
    }
}
