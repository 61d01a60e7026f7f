/*
 * Base for pickups that apply a timed effect to the player. On touching the player, a booster ends
 * any booster already active, hides and disables itself, records itself as the player's active
 * booster and starts Boost. Boost calls Activate, waits affectTime seconds and calls Deactivate.
 * If the player dies meanwhile, the active booster is deactivated and cleared.
 */
using System.Collections;
using Assets.Scripts.GameManager;
using UnityEngine;

namespace Spawnables.Boosters
{
    public abstract class Booster : SpawnableBase, IBooster, ITemporaryBooster
    {
        protected IEnumerator _coroutine;
        private ICellSpawnGettable _cellSpawnGetter;
        public float affectTime;

        /// <summary>
        /// The enumerator is created lazily and cached, so the same instance is returned on every
        /// access; once it has run to the end it cannot be restarted.
        /// </summary>
        public IEnumerator Coroutine => _coroutine ?? (_coroutine = Boost());

        public virtual IEnumerator Boost()
        {
            Activate();
            yield return new WaitForSeconds(affectTime);
            Deactivate();
        }

        public abstract void Activate();
        public abstract void Deactivate();

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag(PlayerController.Tag))
            {
                player = other.gameObject.GetComponent<PlayerController>();
                // The previous booster is deactivated before this one is assigned, so two
                // boosters' effects do not run together.
                if (player.ActiveBooster.Value != null)
                    player.ActiveBooster.Value.Deactivate();
                PlayerCollect();
                player.ActiveBooster.Value = this;
                StartCoroutine(Coroutine);
            }
        }

        protected virtual void PlayerCollect()
        {
            spriteRenderer.enabled = false;
            boxCollider2D.enabled = false;
            StopCoroutine(lifePeriod);
        }

        public override ICellSpawnGettable cellSpawnGetter
        {
            get { return _cellSpawnGetter ?? (_cellSpawnGetter = new RandomSpawnCell()); }
        }

        protected override void PlayerOnPlayerDead()
        {
            base.PlayerOnPlayerDead();
            if (player.ActiveBooster.Value != null)
            {
                player.ActiveBooster.Value.Deactivate();
                player.ActiveBooster.Value = null;
            }
        }
    }
}
