/*
 * Sets up a fire hazard as a brief burst: flames and collider both last a fixed 0.075 s, whatever
 * the attack's delay, and the particle is stopped before its duration changes and then replayed.
 */
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.Object;
using UnityEngine;

namespace Spawnables.Hazards.PostExecuters {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class InstantFirePostExecuter : PostExecuter {
    public override void Execute(Hazard hazard, HazardAttackType attackType) {
      var hazardObject = (FireHazard)hazard;

      var particleDuration = 0.075f;
      hazardObject.disableColliderByTime.colliderTime = particleDuration;
      hazardObject.flamesParticle.Stop();

      var main = hazardObject.flamesParticle.main;
      main.duration = particleDuration;

      hazardObject.flamesParticle.Play();
    }
  }
}
