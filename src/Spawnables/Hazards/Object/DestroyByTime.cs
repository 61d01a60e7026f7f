using UnityEngine;

namespace Spawnables.Hazards.Object {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class DestroyByTime : MonoBehaviour {
    /// <summary>
    /// Seconds of game time from Start until the whole object is destroyed.
    /// </summary>
    public float destroyTime;

    public void Start() {
      Destroy(gameObject, destroyTime);
    }
  }
}
