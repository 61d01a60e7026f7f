using Spawnables.Hazards.AttackTypes;

namespace Spawnables.Hazards {
  [System.Serializable]
  public class WaveToAttackType {
    public int startFromWave;

    public enum HazardAttackTypeEnum {
      OneLineAttack,
      RandomLineAttack
    }

    /// <summary>
    /// Stores only a runtime Type, which Unity does not serialize.
    /// </summary>
    public System.Type attackTypeEnum;
  }
}
