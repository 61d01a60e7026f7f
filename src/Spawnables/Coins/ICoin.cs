/*
 * Coins combine spawning, timed-life and trigger-based collection contracts with a spawn-cell
 * chooser.
 */
using UnityEngine;
using Arena;

namespace Spawnables.Coins
{
    public interface ICoin : ISpawnable,
        IHighlightDestroyable,
        ICollectable 
    {
        ICellSpawnGettable cellSpawnGetter { get; }
    }
}
