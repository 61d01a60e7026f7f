/*
 * Describes a spawnable item: its cell chooser, its life-period enumerator, and its GameObject.
 */
using System.Collections;
using UnityEngine;

namespace Spawnables
{
    public interface ISpawnable
    {
        ICellSpawnGettable cellSpawnGetter { get; }
        IEnumerator LifePeriod { get; }

        GameObject GetSpawnObject();
    }
}
