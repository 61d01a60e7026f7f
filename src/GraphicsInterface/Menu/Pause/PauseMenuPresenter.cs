/*
 * Runs the in-game pause menu around one IsPaused property. The Cancel button sets it, and its
 * subscription freezes or restores time scale, music and the menu's visibility. Restart and exit
 * both count toward an interstitial ad schedule, clear the pause and then load a scene. Restart
 * also logs a game_session analytics event with the character, background, round and score.
 */
using System.Linq;
using Assets.Scripts.GameManager;
using Firebase.Analytics;
using GameManager;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.Base;
using Player;
using Spawnables.Hazards;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.Pause
{
    [RequireComponent(typeof(Animator))]
    public class PauseMenuPresenter : GUIMenuPresenterBase
    {
        public DravevoButton restartButton;
        public DravevoButton resumeButton;
        public DravevoButton exitButton;
        
        /// <summary>
        /// ReactiveProperty only notifies on change, so repeated Cancel presses while paused do
        /// nothing extra.
        /// </summary>
        BoolReactiveProperty IsPaused { get; set; }

        public Animator Animator { get; private set; }

        public override void Init()
        {
            this.Animator = GetComponent<Animator>();
            this.IsPaused = new BoolReactiveProperty();

            PlayerData playerData = GameLogicController.Instance.PlayerData;
            PlayerStats playerStats = playerData.PlayerStats;

            AdManager adManager = AdManager.Instance;

            HazardManager hazardManager = HazardManager.Instance;

            // Polled every frame; pausing is blocked once the hazard manager reports game over.
            Observable.EveryUpdate()
                .Where(_ => Input.GetButtonDown("Cancel") && HazardManager.Instance.ManagerState.Value != HazardManager.HazardManagerState.GameOver)
                .Subscribe(_ => this.IsPaused.Value = true)
                .AddTo(this);

            // Subscribing delivers the initial false at once, so Init itself sets time scale to 1,
            // starts the music and hides the menu.
            this.IsPaused.Subscribe(
                paused =>
                {
                    if (paused)
                    {
                        Time.timeScale = 0f;
                        MusicManager.Instance.Pause();
                        this.Show();
                    }
                    else
                    {
                        Time.timeScale = 1.0f;
                        MusicManager.Instance.Play();
                        this.Hide();
                    }
                }).AddTo(this);

            this.restartButton.Initialize();
            this.restartButton.OnClickAsObservable()
                .Subscribe(_ =>
                    {
                        playerStats.RestartsCount++;

                        FirebaseAnalytics.LogEvent("game_session", new Parameter("session_status", "restart"), new Parameter(FirebaseAnalytics.ParameterCharacter, playerData.SelectedPlayer.Value.productName), new Parameter("background", playerData.SelectedBackground.Value.productName), new Parameter(FirebaseAnalytics.ParameterLevel, hazardManager.CurrentRound.Value.description), new Parameter(FirebaseAnalytics.ParameterScore, hazardManager.CurrentRound.Value.Score.ToString()));
                        
                        // An interstitial follows every third restart: counts 3, 6 and 9 show one,
                        // while 4 and 5 do not.
                        if (playerStats.RestartsCount > 0 && playerStats.RestartsCount % 3 == 0)
                        {
                            adManager.ShowInterstitial();
                        }

                        // Cleared before loading because Time.timeScale survives scene loads;
                        // without this, the reloaded scene would start frozen.
                        this.IsPaused.Value = false;
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    }).AddTo(this);

            this.resumeButton.Initialize();
            this.resumeButton.OnClickAsObservable()
                .Subscribe(
                    _ =>
                    {
                        // Clearing the flag already hides the menu through the subscription above.
                        this.IsPaused.Value = false;
                        this.Hide();
                    }).AddTo(this);

            this.exitButton.Initialize();
            this.exitButton.OnClickAsObservable()
                .Subscribe(
                    _ =>
                    {
                        MusicManager.Instance.Stop();

                        playerStats.RestartsCount++;
                        
                        // Exit shares the restart counter but uses AdManager.AdsAfterGameCount as
                        // its interval.
                        if (playerStats.RestartsCount > 0 && playerStats.RestartsCount % AdManager.AdsAfterGameCount == 0)
                        {
                            adManager.ShowInterstitial();
                        }

                        // Restores time scale and music state before returning to the menu scene.
                        this.IsPaused.Value = false;
                        SceneManager.LoadScene("Menu");

                        MusicManager.Instance.Stop();
                    }).AddTo(this);
        }
    }
}
