/*
 * Declares shuriken hazards as a concrete subtype of the abstract Hazard component, adding no
 * members of its own.
 */
using GameManager;
using GraphicsInterface;
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.Object;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Spawnables.Hazards.Object {
  public class ShurikenHazard : global::Spawnables.Hazards.Object.Hazard {
  }
}
