/*
 * Ties fire to the attack's delay: the flames run for half of currentAttackDelay and the collider
 * stays for 90% of that, so a delay of 2 gives 1 s of flames and 0.9 s of collider.
 */
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.Object;
using UnityEngine;

namespace Spawnables.Hazards.PostExecuters {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class FirePostExecuter : PostExecuter {
    public override void Execute(Hazard hazard, HazardAttackType attackType) {
      var hazardObject = (FireHazard)hazard;

      var particleDuration = attackType.currentAttackDelay / 2;
      hazardObject.disableColliderByTime.colliderTime = particleDuration * 0.9f;
      // Unity does not support changing main.duration while a particle system is playing, hence
      // the stop before the change and the replay after it.
      hazardObject.flamesParticle.Stop();

      var main = hazardObject.flamesParticle.main;
      main.duration = particleDuration;

      hazardObject.flamesParticle.Play();
    }
  }
}
