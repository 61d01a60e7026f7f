/*
 * Stands in for the player's death handler while the player is invincible. Instead of killing the
 * player, Die enables destroyCollider and starts toggling the player's sprite visibility every 200
 * ms until this component is destroyed. The trigger handler does nothing.
 */
using System;
using UniRx;
using UnityEngine;
using Player;

namespace Spawnables.Boosters
{
    public class HazardProtector : MonoBehaviour, IDiable
    {
        public BoxCollider2D destroyCollider;
        public Vector2 sizeToGrow;
        public float growSpeed;

        public void OnTriggerEnter2D(Collider2D other)
        {
        }

        public void Die(Assets.Scripts.GameManager.PlayerController playerController, string deathAnimationTriggerName)
        {
            destroyCollider.enabled = true;
            var playerRenderer = playerController.GetComponent<SpriteRenderer>();
            Observable.Timer(TimeSpan.FromMilliseconds(200))
                .RepeatUntilDestroy(this)
                .Subscribe(_ =>
                {
                    playerRenderer.enabled = !playerRenderer.enabled;
                });
        }
    }
}
