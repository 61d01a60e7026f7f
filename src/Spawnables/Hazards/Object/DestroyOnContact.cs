/*
 * Kills the player on trigger contact: a collider tagged as the player makes its Diable run Die
 * with this hazard's death animation trigger.
 */
using Assets.Scripts.GameManager;
using GraphicsInterface;
using UnityEngine;

namespace Spawnables.Hazards.Object {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class DestroyOnContact : MonoBehaviour {
    public string deathAnimationTriggerName;
    private void OnTriggerEnter2D(Collider2D other) {
      if (other.gameObject.CompareTag(PlayerController.Tag)) {

        var player = other.gameObject.GetComponent<PlayerController>();

        player.Diable.Die(player, deathAnimationTriggerName);
      }
    }
  }
}
