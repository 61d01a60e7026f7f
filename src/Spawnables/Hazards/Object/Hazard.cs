/*
 * Empty abstract base component for hazard types, used as the common type that post executers
 * receive.
 */
using UnityEngine;

namespace Spawnables.Hazards.Object {
  public abstract class Hazard : MonoBehaviour {
  }
}
