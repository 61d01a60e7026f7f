using System;
using System.IO;
using Assets.Scripts.GameManager;
using Example;
using GraphicsInterface.Menu;
using GraphicsInterface.Menu.Main;
using Player;
using Spawnables.Hazards;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test plays the start's own scenes with a save folder of its own; the engine stand-in is one per
    /// process, so tests run one at a time.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("PLAY_GAMES_SIGN_IN", null);
        }

        protected static PlayerData Data => GameLogicController.Instance.PlayerData;

        protected static PlayerStats Stats => Data.PlayerStats;

        /// <summary>Boots the start and runs frames until the main menu is up and has run its first frame.</summary>
        protected static void StartGame(int seed = 0)
        {
            Scenes.Boot(seed);
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/MainMenu") != null, 3), "the main menu did not open");
            Engine.Step();
        }

        /// <summary>Opens the level from the main menu, by Replay once a score past its first star has replaced Play,
        /// and runs frames until its first round is under way.</summary>
        protected static HazardManager OpenLevel(string level)
        {
            Tap("GUI/MainMenu/Start");
            if (!Engine.Tap("GUI/LevelSelection/" + level + "/Play")) Tap("GUI/LevelSelection/" + level + "/Replay");
            Assert.True(Engine.WaitUntil(RoundRunning, 10), "the round did not start");
            return HazardManager.Instance;
        }

        /// <summary>True once the arena's HazardManager is loaded and its round is under way.</summary>
        protected static bool RoundRunning() => Engine.Find("HazardManager") != null
            && HazardManager.Instance.ManagerState.Value == HazardManager.HazardManagerState.Running;

        protected static void Tap(string path) => Assert.True(Engine.Tap(path), "cannot tap " + path);

        protected static T Menu<T>() where T : GraphicsInterface.Menu.Base.GUIMenuPresenterBase => GUIManager.Instance.GetMenu<T>();

        /// <summary>What the game, or the start, prints while the action runs.</summary>
        protected static string Printed(Action action)
        {
            var before = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(before); }
            return writer.ToString();
        }

        public void Dispose()
        {
            var errors = Engine.Errors.ToArray();
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
            Assert.Empty(errors);
        }
    }
}
