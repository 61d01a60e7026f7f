/*
 * Base component for strategies that choose a round's next attack type; ResetState returns an
 * instance whose choice state is at its start.
 */
using UnityEngine;

namespace Spawnables.Hazards.AttackTypes.TypeGetter {
    public abstract class AttackTypeGetter : MonoBehaviour {
        public abstract HazardAttackType GetAttackType(HazardAttackType[] attackTypes);
        
        public abstract AttackTypeGetter ResetState();
    }
}
