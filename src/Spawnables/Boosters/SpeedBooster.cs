/*
 * Booster that changes game speed. Activate sets Time.timeScale, scales fixedDeltaTime to match,
 * adjusts the music volume if music is enabled, multiplies the player's move speed and shows a
 * countdown. Deactivate undoes each change, resetting the time scale to 1, clears the active
 * booster and destroys this object.
 */
using System.Collections;
using Assets.Scripts.GameManager;
using GraphicsInterface.Menu;
using GraphicsInterface.Menu.Arena;
using GraphicsInterface.Menu.Settings;
using UnityEngine;
using UnityEngine.Audio;

namespace Spawnables.Boosters
{
    public class SpeedBooster : Booster
    {
        public float speedMultiplier;
        public float timeScale;
        public AudioMixer audioMixer;
        public float audioLevelOnActivate;
        public float audioLevelOnDeactivate;
        public TimerPrefabPresenter timerPresenter;
        private float _affectTime;
        public float _lifeTime;

        protected override float lifeTime
        {
            get { return _lifeTime; }
            set { _lifeTime = value; }
        }

        public override void Activate()
        {
            // Time.time advances at timeScale, so the duration is scaled to keep the real-time
            // length equal to affectTime. With affectTime 5 and timeScale 0.5, the end time is 2.5
            // game seconds away, which takes 5 real seconds.
            var affectTime = this.affectTime * timeScale;
            _affectTime = Time.time + affectTime;
            Time.timeScale = timeScale;
            // This keeps physics steps at the default 0.02 s of real time; at timeScale 0.5, a
            // step becomes 0.01 game seconds.
            Time.fixedDeltaTime = timeScale * 0.02f;
            if (GameLogicController.Instance.PlayerData.MusicEnabled)
                audioMixer.SetFloat(SettingsMenuPresenter.MusicVol, audioLevelOnActivate);
            player.moveSpeed *= speedMultiplier;

            var menu = GUIManager.Instance.GetMenu<ArenaMenuPresenter>();
            var timer = Instantiate(timerPresenter, menu.transform, false);
            timer.Launch(affectTime);
        }

        public override IEnumerator Boost()
        {
            Activate();
            yield return new WaitWhile(() => Time.time < _affectTime);
            Deactivate();
        }

        public override void Deactivate()
        {
            player.moveSpeed /= speedMultiplier;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            if (GameLogicController.Instance.PlayerData.MusicEnabled)
                audioMixer.SetFloat(SettingsMenuPresenter.MusicVol, audioLevelOnDeactivate);
            player.ActiveBooster.Value = null;
            Destroy(gameObject);
        }
    }
}
