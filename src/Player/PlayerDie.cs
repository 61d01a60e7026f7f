/*
 * Kills a player. It fires the given death animation trigger, counts the death by cause in
 * PlayerStats, marks the controller dead and Disabled, turns off its collider and destroys its
 * object three seconds later. Setting Alive false also runs the controller's own death
 * subscription, which plays the death sound.
 */
using UniRx;
using UnityEngine;

namespace Player
{
    using Assets.Scripts.GameManager;

    public class PlayerDie : MonoBehaviour, IDiable
    {
        public void Die(PlayerController playerController, string deathAnimationTriggerName)
        {
            PlayerStats playerStats = GameLogicController.Instance.PlayerData.PlayerStats;

            playerController.animator.SetTrigger(deathAnimationTriggerName);

            // Only these three trigger names add to a per-cause counter; any other name still
            // counts toward total deaths.
            if (deathAnimationTriggerName == "Death_Knife")
            {
                playerStats.SurikenDeathsCountRP.Value += 1;
            }
            else if (deathAnimationTriggerName == "Death_Canon")
            {
                playerStats.CanonDeathsCountRP.Value += 1;
            }
            else if (deathAnimationTriggerName == "Death_Fire")
            {
                playerStats.FireDeathsCountRP.Value += 1;
            }
        
            playerController.Alive.Value = false;
            playerStats.TotalDeathsRP.Value += 1;
            playerController.PlayerState.Value = PlayerController.State.Disabled;
            // With the collider off, the body no longer takes part in 2D collisions while the
            // object stays in the scene for its remaining 3 seconds.
            playerController.GetComponent<BoxCollider2D>().enabled = false;
        
            Destroy(playerController.gameObject, 3);
        }
    }
}
