/*
 * Boosters combine spawning, timed-life and boost contracts, adding a spawn-cell chooser and
 * separate Activate and Deactivate calls.
 */
using UnityEngine;
using Arena;
using Spawnables;
using Spawnables.Boosters;

namespace Spawnables.Boosters
{
    public interface IBooster : ISpawnable,
        IHighlightDestroyable,
        ITemporaryBooster
    {
        ICellSpawnGettable cellSpawnGetter { get; }
        void Activate();
        void Deactivate();
    }
}
