/*
 * Declares dying, given the player controller and a death-animation trigger name.
 */
namespace Player
{
    public interface IDiable
    {
        void Die(Assets.Scripts.GameManager.PlayerController playerController, string deathAnimationTriggerName);
    }
}
