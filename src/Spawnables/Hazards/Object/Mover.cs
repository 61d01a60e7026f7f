/*
 * Sets the Rigidbody2D velocity once at Start along the local up axis; a later change to speed is
 * not applied by this class.
 */
using UnityEngine;

namespace Spawnables.Hazards.Object {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class Mover : MonoBehaviour {
    public const string Tag = "Mover";
    private Rigidbody2D _rb;
    public float speed;

    private void Start() {
      _rb = GetComponent<Rigidbody2D>();
      _rb.velocity = transform.up * speed;
    }
  }
}
