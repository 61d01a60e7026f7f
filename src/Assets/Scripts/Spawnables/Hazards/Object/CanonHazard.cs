/*
 * Declares cannon hazards as a concrete Hazard subtype, which CanonSpeedPostExecuter casts to
 * before setting the Mover's speed.
 */
using GameManager;
using GraphicsInterface;
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.Object;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Spawnables.Hazards.Object {
  public class CanonHazard : global::Spawnables.Hazards.Object.Hazard {
  }
}
