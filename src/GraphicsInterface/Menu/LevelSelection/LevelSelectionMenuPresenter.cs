/*
 * Builds the level selection screen. Each of the four level cards is initialised from the matching
 * player stats, and every play and replay button feeds one shared command. That command stores the
 * chosen level, opens a loading popup and loads the Arena scene. The first level is unlocked
 * outright, and each later one unlocks when the previous level's high score reaches that level's
 * one-star threshold. One scene load is tracked in loadingOperation, so a cancelled load is
 * resumed rather than started again.
 */
namespace GraphicsInterface.Menu.LevelSelection
{
    using System.Collections;

    using Assets.Scripts.GameManager;
    using GameManager;
    using GraphicsInterface.CustomControls;
    using GraphicsInterface.Menu.Base;
    using Player;
    using UniRx;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class LevelSelectionMenuPresenter : GUIMenuPresenterBase
    {
        /// <summary>
        /// Set by LoadLevelCoroutine and read by the popup callback, which holds activation on
        /// cancel.
        /// </summary>
        AsyncOperation loadingOperation;

        public LevelPrefabPresenter surikenLevel;
        public LevelPrefabPresenter cannonLevel;
        public LevelPrefabPresenter flameLevel;
        public LevelPrefabPresenter dzenLevel;

        public DravevoButton backButton;

        public override void Init()
        {
            this.backButton.Initialize();
            this.backButton.OnClickAsObservable()
                .Subscribe(_ => { this.Hide(); })
                .AddTo(this);

            GameLogicController gameLogicController = GameLogicController.Instance;
            PlayerData playerData = gameLogicController.PlayerData;
            PlayerStats stats = playerData.PlayerStats;

            // One command serves all cards, so the load logic lives in one place; each button
            // passes its own card as the argument.
            ReactiveCommand<LevelPrefabPresenter> playCommand = new ReactiveCommand<LevelPrefabPresenter>();

            playCommand.Subscribe(
                level =>
                    {
                        // Recorded in a static field, which persists through the scene change,
                        // before the load begins.
                        SessionSettings.level = level;

                        PopupMenuPresenter popup = GUIManager.Instance.GetMenu<PopupMenuPresenter>();

                        popup.ShowPopup(
                            "Loading...",
                            result =>
                                {
                                    if (result == PopupMenuPresenter.PopupResult.Cancel)
                                    {
                                        // Holding activation stops the scene from switching; Unity
                                        // then parks the load at about 90% progress until
                                        // activation is allowed again.
                                        this.loadingOperation.allowSceneActivation = false;
                                    }
                                },
                            0,
                            PopupMenuPresenter.Buttons.Cancel);

                        // A held load blocks every later one, so a load cancelled earlier is let
                        // through again rather than started anew.
                        if (this.loadingOperation != null && !this.loadingOperation.isDone)
                            this.loadingOperation.allowSceneActivation = true;
                        else
                            this.StartCoroutine(this.LoadLevelCoroutine("Arena"));
                    })
                .AddTo(this);

            // Each card is initialised before Unlock or the unlock subscriptions run. Init resets
            // the description to the unlock condition and sets up the replay switch that Unlock
            // reads.
            this.surikenLevel.Init(stats.SurikenHighScoreRP, stats.SurikenLevelGameCountRP);
            this.surikenLevel.LeaderBoardId = "YOUR_SURIKEN_LEADERBOARD_ID";
            this.SetupButton(this.surikenLevel.playButton, playCommand, this.surikenLevel);
            this.SetupButton(this.surikenLevel.replayButton, playCommand, this.surikenLevel);

            // The first level needs no earlier score, so it is unlocked unconditionally.
            this.surikenLevel.Unlock();
            
            this.cannonLevel.Init(stats.CanonHighScoreRP, stats.CanonLevelGameCountRP);
            this.cannonLevel.LeaderBoardId = "YOUR_CANNON_LEADERBOARD_ID";
            this.SetupButton(this.cannonLevel.playButton, playCommand, this.cannonLevel);
            this.SetupButton(this.cannonLevel.replayButton, playCommand, this.cannonLevel);
            
            this.flameLevel.Init(stats.FlameHighScoreRP, stats.FlameLevelGameCountRP);
            this.flameLevel.LeaderBoardId = "YOUR_FLAME_LEADERBOARD_ID";
            this.SetupButton(this.flameLevel.playButton, playCommand, this.flameLevel);
            this.SetupButton(this.flameLevel.replayButton, playCommand, this.flameLevel);
            
            this.dzenLevel.Init(stats.DzenHighScoreRP, stats.DzenLevelGameCountRP);
            this.dzenLevel.LeaderBoardId = "YOUR_DZEN_LEADERBOARD_ID";
            this.SetupButton(this.dzenLevel.playButton, playCommand, this.dzenLevel);
            this.SetupButton(this.dzenLevel.replayButton, playCommand, this.dzenLevel);

            // Where on a ReactiveProperty also sees the current value at subscribe time, so a
            // saved qualifying score unlocks the next card right away. Every later qualifying
            // score calls Unlock again.
            stats.SurikenHighScoreRP.Where(score => score >= this.surikenLevel.oneStar)
                .Subscribe(_ => this.cannonLevel.Unlock())
                .AddTo(this);

            stats.CanonHighScoreRP.Where(score => score >= this.cannonLevel.oneStar)
                .Subscribe(_ => this.flameLevel.Unlock())
                .AddTo(this);

            stats.FlameHighScoreRP.Where(score => score >= this.flameLevel.oneStar)
                .Subscribe(_ => this.dzenLevel.Unlock())
                .AddTo(this);
        }

        /// <summary>
        /// Forwards each click as a command execution with the card attached; the subscription ends
        /// when this menu is destroyed.
        /// </summary>
        void SetupButton(Button button, ReactiveCommand<LevelPrefabPresenter> command, LevelPrefabPresenter level)
        {
            button.OnClickAsObservable()
                .Subscribe(_ => command.Execute(level))
                .AddTo(this);
        }

        /// <summary>
        /// Starts the load with activation allowed and yields each frame until Unity reports it
        /// done. The cancel path may clear activation while it waits.
        /// </summary>
        IEnumerator LoadLevelCoroutine(string sceneName)
        {
            this.loadingOperation = SceneManager.LoadSceneAsync(sceneName);
            this.loadingOperation.allowSceneActivation = true;

            while (!this.loadingOperation.isDone)
            {
                yield return null;
            }

            yield return null;
        }
    }
}
