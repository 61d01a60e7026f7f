/*
 * Fire hazard component that holds the flame and sparkle particles and the timing components the
 * fire post executers adjust; Unity adds the required components.
 */
using UnityEngine;

namespace Spawnables.Hazards.Object {
  [RequireComponent(typeof(DisableColliderByTime), typeof(DestroyByTime), typeof(ParticleSystem))]
  // ReSharper disable once ClassNeverInstantiated.Global
  public class FireHazard : Hazard {
    public ParticleSystem flamesParticle;
    public ParticleSystem sparklesParticle;
    public DestroyByTime destroyByTime;
    public DisableColliderByTime disableColliderByTime;
  }
}
