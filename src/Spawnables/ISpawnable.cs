using UnityEngine;

namespace Spawnables
{
    public interface ISpawnable
    {
        /// <summary>
        /// Returns the object that spawning code places on a cell.
        /// </summary>
        GameObject GetSpawnObject();
    }
}
