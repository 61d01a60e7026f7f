/*
 * Spawn returns an IEnumerator, so Unity can run it as a coroutine.
 */
using UnityEngine;
using Arena;
using System.Collections;
namespace Spawnables.Hazards
{
    public interface IHazardSpawner
    {
        IEnumerator Spawn();
    }
}
