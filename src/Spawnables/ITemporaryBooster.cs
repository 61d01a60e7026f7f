/*
 * The boost is an IEnumerator, so it can span frames as a coroutine.
 */
using System.Collections;
namespace Spawnables
{
    public interface ITemporaryBooster
    {
        IEnumerator Boost();
    }
}
