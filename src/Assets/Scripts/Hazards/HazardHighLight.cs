/*
 * Shows a highlight marker that fires its "Fade" animation trigger only while the manager's attack
 * count is still below attacksTillFadeOff, then destroys itself after lifeTime seconds.
 */
using Spawnables.Hazards;
using UnityEngine;

namespace Assets.Scripts.Hazards {
  [RequireComponent(typeof(Animator))]
  public class HazardHighLight : MonoBehaviour {
    private Animator _animator;
    private HazardManager _hazardManager;
    
    public int attacksTillFadeOff;
    public float lifeTime;
    
    private void Awake() {
      _hazardManager = HazardManager.Instance;
      _animator = GetComponent<Animator>();

      if (_hazardManager.AttackCount.Value < attacksTillFadeOff) {
        _animator.SetTrigger("Fade");
      }
      
      Destroy(gameObject, lifeTime);
    }
  }
}
