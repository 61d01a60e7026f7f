/*
 * Collection is driven by Unity's 2D trigger-entry callback, receiving the other collider.
 */
using UnityEngine;

namespace Spawnables
{
    public interface ICollectable
    {
        void OnTriggerEnter2D(Collider2D other);
    }
}
