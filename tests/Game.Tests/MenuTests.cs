/*
 * Checks the main menu and level selection: which menu each button shows, what the Play Games
 * buttons print, which levels a saved Suriken high score unlocks, and which rounds an opened arena
 * plays. The unlock tests save a score, boot again and open the level selection through
 * OpenLevelsAfterSavedSurikenScore. They then read the loaded arena through ArenaRounds, which
 * also checks that play starts at the first round.
 */
using System;
using GraphicsInterface.Menu.LevelSelection;
using GraphicsInterface.Menu.Settings;
using GraphicsInterface.Menu.Store;
using Spawnables.Hazards;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void MainMenuButtonsOpenTheirMenusAndPlayGames()
        {
            StartGame();

            Tap("GUI/MainMenu/Start");
            Assert.True(Menu<LevelSelectionMenuPresenter>().IsShown());
            Tap("GUI/MainMenu/Shop");
            Assert.True(Menu<StoreMenuPresenter>().IsShown());
            Tap("GUI/MainMenu/Settings");
            Assert.True(Menu<SettingsMenuPresenter>().IsShown());
            // A second Settings tap hides the settings menu again.
            Tap("GUI/MainMenu/Settings");
            Assert.False(Menu<SettingsMenuPresenter>().IsShown());

            // The Play Games output is delayed: nothing is printed in the first 0.9 seconds, and
            // the achievement line appears within the next 0.2.
            Assert.DoesNotContain("play games:", Printed(() =>
            {
                Tap("GUI/MainMenu/PlayGames");
                Engine.Wait(0.9f);
            }));
            Assert.Contains("play games: achievement ACHIEVEMENT_ID_NEWBIE 0%", Printed(() => Engine.Wait(0.2f)));
        }

        [Fact]
        public void LeadersShowTheBestScoreOfAPlayedGame()
        {
            StartGame();
            OpenLevel("Suriken");
            // There are no swipes, so the player is expected to die and the game to end within 60
            // seconds.
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/GameOver/Exit")?.GetComponent<Button>().interactable == true, 60), "the game did not end");
            Tap("GUI/GameOver/Exit");
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/MainMenu") != null, 3));
            Assert.True(Stats.SurikenHighScoreRP.Value > 0);

            var printed = Printed(() => Tap("GUI/MainMenu/Leaders"));

            // The leaderboard line carries the saved high score.
            Assert.Contains($"play games: leaderboard YOUR_SURIKEN_LEADERBOARD_ID best {Stats.SurikenHighScoreRP.Value}", printed);
        }

        [Fact]
        public void NewPlayerCanPlayOnlySuriken()
        {
            StartGame();
            Tap("GUI/MainMenu/Start");

            // Engine.Tap returns false for each locked level.
            Assert.False(Engine.Tap("GUI/LevelSelection/Cannon/Play"));
            Assert.False(Engine.Tap("GUI/LevelSelection/Flame/Play"));
            Assert.False(Engine.Tap("GUI/LevelSelection/Dzen/Play"));
            Tap("GUI/LevelSelection/Suriken/Play");
            // The first Suriken Play opens a popup, and Cancel must keep the arena unloaded for a
            // second.
            Tap("GUI/Popup/Cancel/Cancel");
            Engine.Wait(1);
            Assert.Null(Engine.Find("HazardManager"));
            Tap("GUI/LevelSelection/Suriken/Play");

            Assert.Equal("Suriken", ArenaRounds());
        }

        [Fact]
        public void ScorePastTheFirstStarReplacesPlayWithReplay()
        {
            // A score of 11 is past Suriken's first star, so Play is hidden and Replay opens the
            // level.
            OpenLevelsAfterSavedSurikenScore(11);

            Assert.False(Engine.Find("GUI/LevelSelection/Suriken/Play").activeSelf);
            Tap("GUI/LevelSelection/Suriken/Replay");
            Assert.Equal("Suriken", ArenaRounds());
        }

        [Fact]
        public void SurikenOneStarScoreUnlocksCannonOnTheNextStart()
        {
            // A saved 10 unlocks Cannon but not Flame.
            OpenLevelsAfterSavedSurikenScore(10);

            Assert.False(Engine.Tap("GUI/LevelSelection/Flame/Play"));
            Tap("GUI/LevelSelection/Cannon/Play");
            Assert.Equal("Cannon", ArenaRounds());
        }

        /// <summary>Saves the Suriken high score, starts the game again and opens the level selection.</summary>
        private static void OpenLevelsAfterSavedSurikenScore(int score)
        {
            StartGame();
            Stats.SurikenHighScoreRP.Value = score;
            Assets.Scripts.GameManager.GameLogicController.Instance.SaveGame();
            // Checks that saving raised no errors before the next boot.
            Assert.Empty(Engine.Errors);

            StartGame();
            Tap("GUI/MainMenu/Start");
        }

        /// <summary>Waits for the arena to load and names the rounds it plays, the current one first.</summary>
        private static string ArenaRounds()
        {
            Assert.True(Engine.WaitUntil(() => Engine.Find("HazardManager") != null && HazardManager.Instance.CurrentRound.Value != null, 3), "the arena did not load");
            var hazards = HazardManager.Instance;
            // The current round must be the first of RoundsToPlay.
            Assert.Same(hazards.RoundsToPlay[0], hazards.CurrentRound.Value);
            // Round descriptions joined with commas; a single round gives "Suriken".
            return string.Join(",", Array.ConvertAll(hazards.RoundsToPlay, r => r.description));
        }
    }
}
