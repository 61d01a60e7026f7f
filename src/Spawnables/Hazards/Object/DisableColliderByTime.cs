/*
 * Deactivates the collider's GameObject once colliderTime seconds have passed since Start; Update
 * rereads colliderTime every frame, so post executers can set it after spawning.
 */
using UnityEngine;

namespace Spawnables.Hazards.Object {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class DisableColliderByTime : MonoBehaviour {
    public Collider2D _collider;
    public float colliderTime;
    private float _startTime;

    public void Start() {
      _startTime = Time.time;
    }

    public void Update() {
      if (_collider.gameObject.activeSelf && colliderTime > Time.time - _startTime) {
        return;
      }
      _collider.gameObject.SetActive(false);
    }
  }
}
