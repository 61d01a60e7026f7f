/*
 * Runs the game-over screen: it shows the final score, reports the result and offers gold rewards.
 * Init records the start time, the starting gold and the leaderboard id, and wires the exit, retry
 * and leaderboard buttons. CalculateScore is called when play ends; it multiplies the round
 * scores, animates them and hands the total to the star controller. The star controller's callback
 * shows either the rating popup or an interstitial ad, then re-enables the buttons after one
 * second. ReportProgress saves the game and sends the high score, earned gold, achievements and
 * session data onward. The free-coins and rewarded-video buttons grant gold in amounts taken from
 * remote config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Achievements;
using Assets.Scripts.GameManager;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using GameManager;
using GoogleMobileAds.Api;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.Reward;
using Player;
using Spawnables.Hazards;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.GameOver
{
    [RequireComponent(typeof(Animator))]
    public class GameOverMenuPresenter : Base.GUIMenuPresenterBase
    {
        private Animator _animator;
        /// <summary>
        /// Gold at Init. Any gold above this value when progress is reported is logged as earned.
        /// </summary>
        private int startGold;
        /// <summary>
        /// Unscaled time is used, so pausing through timeScale does not shorten the reported
        /// session duration.
        /// </summary>
        private float startTime;

        private int gameDurationSeconds;

        private string leaderBoardId;

        public HighScorePresenter highScorePresenter;
        public Transform scoreContainer;
        public Animator scoreContainerAnimator;
        public ScoreTextPresenter scoreTextPresenter;
        public ScoreTextPresenter currentScorePresenter;

        public GameObject failedPlank;
        public Color failedColor;

        public GameObject completedPlank;
        public Color completedColor;

        public StarController starController;

        public Animator coinsAnimator;
        public CountdownButtonController freeCoinsButton;
        public DravevoButton watchVideoButton;
        public Sprite freeCoinsRewardSprite;
        public Sprite watchVideoRewardSprite;

        public DravevoButton exitToMenuButton;
        public DravevoButton retryButton;
        public DravevoButton leaderBoardsButton;

        public override void Init()
        {
            startTime = Time.unscaledTime;

            _animator = GetComponent<Animator>();

            var gameController = GameLogicController.Instance;
            startGold = gameController.PlayerData.GoldRP.Value;
            leaderBoardId = SessionSettings.level.LeaderBoardId;
            
            exitToMenuButton.Initialize();
            exitToMenuButton.OnClickAsObservable().Subscribe(_ =>
            {
                SceneManager.LoadScene("Menu");
            }).AddTo(this);

            retryButton.Initialize();
            retryButton.OnClickAsObservable().Subscribe(_ =>
            {
                // Reloads the active scene by build index, which restarts the same level.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }).AddTo(this);
            
            leaderBoardsButton.Initialize();
            leaderBoardsButton.OnClickAsObservable().Subscribe(_ =>
            {
                ConnectionManager.Instance.ShowLeaderBoardUI(leaderBoardId);
            }).AddTo(this);
        }

        /// <summary>
        /// Needs at least one round, because with an empty list the else branch reads rounds[0].
        /// The final score is the product of all round scores.
        /// </summary>
        public void CalculateScore(IList<Round> rounds)
        {
            SetupCountdown();
            
            // Whole seconds since the arena opened: a 125 second game reports 125.
            gameDurationSeconds = (int)(Time.unscaledTime - startTime);

            ChangeCompletionStatus(rounds);

            // Several rounds get an animated per-round breakdown. A single round goes straight to
            // the star display with its own score.
            if (rounds.Count > 1)
            {
                StartCoroutine(ScoreTextAnimationCoroutine(rounds));
            }
            else
            {
                var playerData = GameLogicController.Instance.PlayerData;

                var currentScore = rounds[0].Score.Value;
                // Runs after the star display finishes. When the rating popup is shown, it
                // replaces the interstitial ad for this game over.
                Action callback = () =>
                {
                    if (!RateGame(currentScore))
                    {
                        AdManager.Instance.ShowInterstitial();
                    }

                    EnableButtons();
                };
                
                // On this path, progress is reported before the star display starts. The
                // multi-round path reports it after starting the display.
                ReportProgress(playerData, currentScore);

                starController.CalculateScore(currentScorePresenter.Text, currentScore, callback);
            }
        }

        /// <summary>
        /// Spawns one score text per round under scoreContainer and waits for each one's animation
        /// before moving to the next, while building the product. For example, rounds of 3, 2 and 5
        /// give 1*3*2*5 = 30.
        /// </summary>
        private IEnumerator ScoreTextAnimationCoroutine(IList<Round> rounds)
        {
            var playerData = GameLogicController.Instance.PlayerData;
            
            var currentScore = 1;
            foreach (var round in rounds)
            {
                var roundScore = InstantiateScorePrefabText(scoreTextPresenter);
                // The text follows the round's reactive score, so later changes still show until
                // this component is destroyed.
                round.Score.SubscribeToText(roundScore.Text).AddTo(this);

                currentScore *= round.Score.Value;
                yield return roundScore.WaitForAnimation();

                // Stops once Next reports no round after this one.
                if (rounds.Next(round) == null) 
                    break;
            }

            Action callback = () =>
            {
                if (!RateGame(currentScore))
                {
                    AdManager.Instance.ShowInterstitial();
                }

                EnableButtons();
            };

            starController.CalculateScore(currentScorePresenter.Text, currentScore, callback);
            ReportProgress(playerData, currentScore);
        }

        /// <summary>
        /// Uses the same product as the displayed score. Reaching the level's oneStar threshold
        /// shows the completed plank and recolours the score; below it, nothing here changes.
        /// </summary>
        private void ChangeCompletionStatus(IList<Round> rounds)
        {
            var score = 1;
            foreach (var round in rounds)
            {
                score *= round.Score.Value;
            }

            if (score >= SessionSettings.level.oneStar)
            {
                completedPlank.SetActive(true);
                currentScorePresenter.Text.color = completedColor;
            }
        }

        /// <summary>
        /// Returns true only when the popup was shown, which needs both the controller's permission
        /// and a score at or above the threeStar threshold. Either answer is logged and passed to
        /// GameRatedOrDeclinedToRate.
        /// </summary>
        private bool RateGame(int currentScore)
        {
            var gameController = GameLogicController.Instance;

            if (gameController.CanRateGame() && currentScore >= SessionSettings.level.threeStar)
            {
                var popupPresenter = GUIManager.Instance.GetMenu<PopupMenuPresenter>();
                popupPresenter.ShowPopup("Enjoying the game? Rate it on Play Market!", result =>
                {
                    if (result == PopupMenuPresenter.PopupResult.Yes)
                    {
                        FirebaseAnalytics.LogEvent("app_rate_accepted");
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.FendeTro.DeadHeroes");
                    }
                    else
                    {
                        FirebaseAnalytics.LogEvent("app_rate_declined");
                    }

                    gameController.GameRatedOrDeclinedToRate();
                }, timeoutSeconds: 0, popupButtons: PopupMenuPresenter.Buttons.YesNo);

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The games count and high score are updated before SaveGame persists them. The
        /// leaderboard then receives the stored high score, not this game's score.
        /// </summary>
        private void ReportProgress(PlayerData playerData, int currentScore)
        {
            SessionSettings.level.GamesCountRP.Value++;

            // Only a strictly higher score replaces the high score; a tie leaves it unchanged.
            if (currentScore > SessionSettings.level.HighScoreRP.Value)
            {
                SessionSettings.level.HighScoreRP.Value = currentScore;
            }
            
            var controller = GameLogicController.Instance;
            controller.SaveGame();

            if (controller.PlayerData.GoldRP.Value > startGold)
            {
                ReportVirtualCurrencyEarned(controller);
            }

            AchievementManager.Instance.ReportProgress();
            
            // The completion callback is empty, so a failed leaderboard submission has no effect
            // here.
            Social.ReportScore(SessionSettings.level.HighScoreRP.Value, leaderBoardId, success => { });
            
            ReportGameSession(playerData, currentScore);
        }

        private void ReportGameSession(PlayerData playerData, int currentScore)
        {
            // The per-game perk counters are read from PlayerStats at the moment of reporting.
            var playerStats = playerData.PlayerStats;
            
            FirebaseAnalytics.LogEvent(
                "game_session",
                new Parameter("session_status", "over"),
                new Parameter("session_duration", gameDurationSeconds),
                new Parameter(FirebaseAnalytics.ParameterScore, currentScore),
                new Parameter("flash_boosters_spent", playerStats.FlashPerksSpentForOneGame),
                new Parameter("shield_boosters_spent", playerStats.ShieldPerksSpentForOneGame),
                new Parameter(FirebaseAnalytics.ParameterCharacter, playerData.SelectedPlayer.Value.productName),
                new Parameter("background", playerData.SelectedBackground.Value.productName)
            );
        }

        private void ReportVirtualCurrencyEarned(GameLogicController gameController)
        {
            // Gold gained since Init, so starting at 100 and now holding 160 reports 60. This
            // includes any free-coin or video rewards already granted on this screen.
            var currencyAmount = gameController.PlayerData.GoldRP.Value - startGold;
            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventEarnVirtualCurrency,
                new Parameter(FirebaseAnalytics.ParameterCurrency, currencyAmount)
            );
        }

        private void EnableButtons()
        {
            // One second after the score sequence ends, swaps the score panel for the coins panel
            // and makes the three navigation buttons clickable.
            Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                coinsAnimator.SetTrigger("FadeInTop");
                scoreContainerAnimator.SetTrigger("FadeOutTop");
                
                exitToMenuButton.interactable = true;
                leaderBoardsButton.interactable = true;
                retryButton.interactable = true;
            });
        }
        
        private void SetupCountdown()
        {
            var playerData = GameLogicController.Instance.PlayerData;
            
            // The countdown starts from the last claim time stored in player data.
            freeCoinsButton.BeginCountdown(playerData.LastFreeCoinsTime);
            freeCoinsButton.OnButtonClick += () =>
            {
                // The amount comes from the remote config key free_coins_amount, narrowed from
                // long to int.
                var freeCoinsAmount = (int) FirebaseRemoteConfig.GetValue("free_coins_amount", null).LongValue;
                GUIManager.Instance.GetMenu<RewardMenuPresenter>().ShowReward(freeCoinsRewardSprite, $"You gained {freeCoinsAmount} gold!");
                playerData.GoldRP.Value += freeCoinsAmount;
                playerData.LastFreeCoinsTime = DateTime.Now;
                // Restarts the countdown from now, the same moment just saved as the last claim
                // time.
                freeCoinsButton.BeginCountdown(DateTime.Now);
                FirebaseAnalytics.LogEvent("free_coins_gained", "amount", freeCoinsAmount);
            };
            
            watchVideoButton.Initialize();
            // The three ad handlers are attached before the video is requested, so none of the ad
            // manager's events is missed. A cancellable Loading popup then appears and times out
            // after 15 seconds.
            watchVideoButton.OnClickAsObservable().Subscribe(_ =>
            {
                var adManager = AdManager.Instance;
                var popupPresenter = GUIManager.Instance.GetMenu<PopupMenuPresenter>();

                adManager.OnAdLoaded += AdLoaded;
                adManager.OnAdFailedToLoad += AdFailedToLoad;
                adManager.OnAdRewarded += AdRewarded;
                adManager.RequestRewardedVideo();

                popupPresenter.ShowPopup("Loading...", result =>
                {
                    // Cancel or timeout detaches all three handlers, so a video that loads
                    // afterwards is neither shown nor rewarded by this screen.
                    if (result == PopupMenuPresenter.PopupResult.Cancel ||
                        result == PopupMenuPresenter.PopupResult.Timeout)
                    {
                        adManager.OnAdLoaded -= AdLoaded;
                        adManager.OnAdFailedToLoad -= AdFailedToLoad;
                        adManager.OnAdRewarded -= AdRewarded;
                    }
                }, timeoutSeconds: 15, popupButtons: PopupMenuPresenter.Buttons.Cancel);
            });
        }

        /// <summary>
        /// Hands control from the loading popup to the video. The load and failure handlers are
        /// dropped so they fire only once per request, AdClosed is attached for cleanup, the popup
        /// is hidden, and the video is shown.
        /// </summary>
        private void AdLoaded(object sender, EventArgs e)
        {
            var popupPresenter = GUIManager.Instance.GetMenu<PopupMenuPresenter>();
            var adManager = AdManager.Instance;

            // OnAdRewarded stays attached so the reward can still arrive while the video plays, and
            // goes when the video closes, rewarded or not.
            adManager.OnAdLoaded -= AdLoaded;
            adManager.OnAdFailedToLoad -= AdFailedToLoad;
            adManager.OnAdClosed += AdClosed;

            popupPresenter.Hide();

            adManager.ShowRewardedVideo();
        }

        /// <summary>
        /// AdRewarded may already have removed itself; removing a delegate that is no longer
        /// attached does nothing.
        /// </summary>
        private void AdClosed(object sender, EventArgs e)
        {
            var adManager = AdManager.Instance;

            adManager.OnAdRewarded -= AdRewarded;
            adManager.OnAdClosed -= AdClosed;
        }

        /// <summary>
        /// Ends a failed request: all three handlers are removed, an OK popup reports the failure,
        /// and the ad error message is logged.
        /// </summary>
        private void AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            var popupPresenter = GUIManager.Instance.GetMenu<PopupMenuPresenter>();
            var adManager = AdManager.Instance;

            adManager.OnAdLoaded -= AdLoaded;
            adManager.OnAdFailedToLoad -= AdFailedToLoad;
            adManager.OnAdRewarded -= AdRewarded;
            
            popupPresenter.ShowPopup("Couldn't retrieve video ad", null, timeoutSeconds: 0, popupButtons: PopupMenuPresenter.Buttons.OK);
            
            FirebaseAnalytics.LogEvent("rewarded_ad_loading_failed", "error", e.Message);
        }

        /// <summary>
        /// Grants the remote-config ad_reward_amount in gold and saves immediately, so the reward
        /// does not wait for the next ReportProgress save.
        /// </summary>
        private void AdRewarded(object sender, GoogleMobileAds.Api.Reward e)
        {
            var adManager = AdManager.Instance;
            var controller = GameLogicController.Instance;
            var playerData = controller.PlayerData;

            // After AdLoaded these two handlers are already gone, so removing them again does
            // nothing.
            adManager.OnAdLoaded -= AdLoaded;
            adManager.OnAdFailedToLoad -= AdFailedToLoad;
            adManager.OnAdRewarded -= AdRewarded;

            var rewardAmount = (int) FirebaseRemoteConfig.GetValue("ad_reward_amount", null).LongValue;
            GUIManager.Instance.GetMenu<RewardMenuPresenter>().ShowReward(watchVideoRewardSprite, $"You gained {rewardAmount} gold!");
            playerData.GoldRP.Value += rewardAmount;

            FirebaseAnalytics.LogEvent("ad_rewarded", "amount", rewardAmount);
            
            controller.SaveGame();
        }

        private ScoreTextPresenter InstantiateScorePrefabText(ScoreTextPresenter textPresenter, string text = "")
        {
            // worldPositionStays is false, so the prefab keeps its local layout inside the
            // container.
            var scorePresenter = Instantiate(textPresenter, scoreContainer, false);
            scorePresenter.Text.text = text;
            scorePresenter.StartScaleAnimation();

            return scorePresenter;
        }
    }
}
