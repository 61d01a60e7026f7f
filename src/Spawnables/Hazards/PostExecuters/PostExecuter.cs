/*
 * Base hook applied to a spawned hazard together with its attack type; both methods do nothing
 * unless a subclass overrides them.
 */
using System;
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.Object;
using UnityEngine;

namespace Spawnables.Hazards.PostExecuters {
  [Serializable]
  public class PostExecuter : MonoBehaviour {

    public virtual void Execute(Hazard hazard, HazardAttackType attackType) {
    }

    public virtual void Reset() {
    }
  }
}
