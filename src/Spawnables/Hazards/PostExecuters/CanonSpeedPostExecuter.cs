/*
 * Gives cannon hazards a shared speed: the first Execute after a Reset rolls one of three speeds,
 * and later cannons reuse that value until Reset clears it.
 */
using Assets.Scripts.Spawnables.Hazards.Object;
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.Object;
using UnityEngine;

namespace Spawnables.Hazards.PostExecuters {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class CanonSpeedPostExecuter : PostExecuter {
    public float lowestSpeed;
    public float mediumSpeed;
    public float highestSpeed;
    private bool isReady;
    private float currentSpeed;

    private float CurrentSpeed {
      get {
        if (!isReady) {
          Init();
        }

        return currentSpeed;
      }
    }

    private void Init() {
      // Range(0, 100) yields 0–99, so the lowest speed has a 65% chance, medium 30% (65–94) and
      // highest 5% (95–99).
      var chance = Random.Range(0, 100);
      if (chance < 65) {
        currentSpeed = lowestSpeed;
      } else if (chance < 95) {
        currentSpeed = mediumSpeed;
      } else {
        currentSpeed = highestSpeed;
      }
      isReady = true;
    }

    public override void Execute(Hazard hazard, HazardAttackType attackType) {
      ((CanonHazard)hazard).GetComponent<Mover>().speed = CurrentSpeed;
    }

    public override void Reset() {
      currentSpeed = 0;
      isReady = false;
    }
  }
}
