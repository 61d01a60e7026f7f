/*
 * Booster that makes the player unkillable for affectTime seconds. Activate swaps the player's
 * death handler for the child HazardProtector, shows a countdown, disables the player's collider
 * and blinks the sprite every 100 ms. Boost waits on an absolute end time rather than a fixed
 * delay. Deactivate restores the PlayerDie handler, the collider and the sprite, clears the active
 * booster and destroys this object.
 */
using System;
using GraphicsInterface.Menu;
using GraphicsInterface.Menu.Arena;
using Player;
using UniRx;
using UnityEngine;

namespace Spawnables.Boosters
{
    public class InvincibilityBooster : Booster
    {
        public IDiable diable;
        public TimerPrefabPresenter timerPresenter;
        private IDisposable playerBlink;
        private float _affectTime;
        public float _lifeTime;

        protected override float lifeTime
        {
            get { return _lifeTime; }
            set { _lifeTime = value; }
        }

        public override void Activate()
        {
            player.Diable = GetComponentInChildren<HazardProtector>();

            var menu = GUIManager.Instance.GetMenu<ArenaMenuPresenter>();
            var timer = Instantiate(timerPresenter, menu.transform, false);
            timer.Launch(affectTime);

            // The += adds onto the field, which starts at 0, so a first call at Time.time 12 with
            // affectTime 5 sets the end time to 17.
            _affectTime += Time.time + affectTime;
            player.GetComponent<BoxCollider2D>().enabled = false;
            var playerRenderer = player.GetComponent<SpriteRenderer>();
            playerBlink = Observable.Timer(TimeSpan.FromMilliseconds(100))
                .RepeatUntilDestroy(this)
                .Subscribe(_ =>
                {
                    playerRenderer.enabled = !playerRenderer.enabled;
                });

        }

        public override void Deactivate()
        {
            player.Diable = new PlayerDie();
            playerBlink.Dispose();
            player.GetComponent<SpriteRenderer>().enabled = true;
            player.GetComponent<BoxCollider2D>().enabled = true;
            player.ActiveBooster.Value = null;
            Destroy(gameObject);
        }

        public override System.Collections.IEnumerator Boost()
        {
            Activate();
            yield return new WaitWhile(() => Time.time < _affectTime);
            Deactivate();
        }
    }
}
