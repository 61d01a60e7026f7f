/*
 * Picks fire attack types from the enabled ones sorted by executionOrder, tracking the previous
 * pick and how many times the second type has followed the first.
 */
using System.Linq;
using UnityEngine;


namespace Spawnables.Hazards.AttackTypes.TypeGetter {
  public class FireAttackTypeGetter : AttackTypeGetter {
    private int asyncAttackTypeCount = 0;
    private HazardAttackType lastAttackType;

    /// <summary>
    /// Cycles first, second, first, second, first, last, and then repeats.
    /// </summary>
    public override HazardAttackType GetAttackType(HazardAttackType[] attackTypes) {
      var configurableAttackTypes = attackTypes.Where(at => !at.disabled).OrderBy(at => at.executionOrder).ToArray();

      // Fewer than two enabled types skips the cycle state and returns the only one; First throws
      // when none are enabled.
      if (configurableAttackTypes.Length < 2) {
        return configurableAttackTypes.First();
      }

      // Any previous pick other than the first type, including no pick yet, leads back to the
      // first type.
      if (lastAttackType == null || lastAttackType != configurableAttackTypes.First()) {
        lastAttackType = configurableAttackTypes.First();
      } else if (lastAttackType == configurableAttackTypes.First()) {
        // After two first-to-second steps the cycle closes on the last type and restarts the
        // counter; with exactly two enabled types, that last type is the second one.
        if (asyncAttackTypeCount == 2) {
          lastAttackType = configurableAttackTypes.Last();
          asyncAttackTypeCount = 0;
        } else {
          lastAttackType = configurableAttackTypes[1];
          asyncAttackTypeCount++;
        }
      }

      return lastAttackType;
    }
    
    public override AttackTypeGetter ResetState() {
      return new FireAttackTypeGetter();
    }
  }
}
