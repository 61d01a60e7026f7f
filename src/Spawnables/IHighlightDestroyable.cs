/*
 * The life period is returned as an IEnumerator for running as a coroutine.
 */
using System.Collections;

namespace Spawnables
{
    public interface IHighlightDestroyable
    {
        IEnumerator StartLifePeriod();
    }
}
