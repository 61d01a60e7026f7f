/*
 * Serializable setting that pairs a starting wave number with one of two attack kinds.
 */
using Spawnables.Hazards.AttackTypes;

namespace Spawnables.Hazards {
  [System.Serializable]
  public class WaveToAttackType {
    public int startFromWave;

    public enum HazardAttackTypeEnum {
      OneLineAttack,
      RandomLineAttack
    }

    public HazardAttackTypeEnum attackTypeEnum;
  }
}
