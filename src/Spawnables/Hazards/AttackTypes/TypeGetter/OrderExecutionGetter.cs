/*
 * Steps through the enabled attack types in ascending executionOrder, one order value per call,
 * and wraps to the first type after reaching the highest order.
 */
using System.Linq;

namespace Spawnables.Hazards.AttackTypes.TypeGetter {
  public class OrderExecutionGetter : AttackTypeGetter {
    private bool firstAttack = true;
    private int currentAttackOrder = 0;
    private int maxExecutionOrder = 0;

    public override HazardAttackType GetAttackType(HazardAttackType[] attackTypes) {
      var configurableAttackTypes = attackTypes.Where(at => !at.disabled).OrderBy(at => at.executionOrder).ToArray();

      if (configurableAttackTypes.Length < 2) {
        return configurableAttackTypes.First();
      }

      if (firstAttack) {
        // The highest order is read at the start of each cycle, so enabling or reordering types
        // takes effect when the next cycle begins.
        maxExecutionOrder = configurableAttackTypes.Max(at => at.executionOrder);
        currentAttackOrder = configurableAttackTypes.First().executionOrder;
        // When every type shares one order, the cycle ends with this first type.
        firstAttack = currentAttackOrder == maxExecutionOrder;

        return configurableAttackTypes.First();
      }

      // Picks the first type with a higher order; types that share an order with an earlier pick
      // are skipped, so orders 1, 1, 2 yield the first type, then the order-2 type.
      var attackType = configurableAttackTypes.First(at => at.executionOrder > currentAttackOrder);
      currentAttackOrder = attackType.executionOrder;

      // Reaching the highest order makes the next call start over, so orders 1, 2, 3 give 1, 2, 3,
      // 1, 2, 3.
      if (currentAttackOrder == maxExecutionOrder) {
        currentAttackOrder = 0;
        firstAttack = true;
      }

      return attackType;
    }
    
    public override AttackTypeGetter ResetState() {
      return new OrderExecutionGetter();
    }

  }
}
