/*
 * Plays whole levels to the game over screen, then checks the final score, stars, completed look,
 * analytics lines, saved stats, and the free-coins and video rewards. PlayLevel runs the frame
 * loop. On each pass it either steps the engine or, when dodging, swipes in the direction Escape
 * picks from the markers and hazards present. Escape is a breadth-first search over the 6 by 6
 * grid that returns only the first swipe of a shortest path to a cell off every threat line.
 * Several tests boot again with StartGame to prove that values were saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Arena;
using Assets.Scripts.GameManager;
using Assets.Scripts.Hazards;
using Example;
using Firebase.RemoteConfig;
using GraphicsInterface.Menu.GameOver;
using Spawnables.Hazards;
using Spawnables.Hazards.Object;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameOverTests : GameTest
    {
        [Fact]
        public void OneStarSurikenGameShowsItsScoreStarAndCompletedLookAndIsSaved()
        {
            StartGame(0);
            var start = Time.unscaledTime;
            // The 60-second pause counts toward session_duration. That is why the parsed value
            // must be at least 60 and at most the unscaled time that has passed.
            var printed = Printed(() => PlayLevel("Suriken", dodge: true, pause: 60));

            var score = HazardManager.Instance.RoundsToPlay[0].Score.Value;
            // With dodging on seed 0, the Suriken score is expected to fall between 10 and 24:
            // enough for one star but not two.
            Assert.InRange(score, 10, 24);
            Assert.Equal(score.ToString(), ScoreText.text);
            Assert.Contains("stars_gained level=Suriken count=1", printed);
            Assert.DoesNotContain("stars_gained level=Suriken count=2", printed);
            Assert.True(Engine.Find("GUI/GameOver/Completed").activeSelf);
            Assert.Equal(Menu<GameOverMenuPresenter>().completedColor, ScoreText.color);
            Assert.Contains("stars 1, completed plank", Printed(Program.Show));
            var duration = int.Parse(Regex.Match(printed, @"session_duration=(\d+)").Groups[1].Value);
            Assert.InRange(duration, 60, Time.unscaledTime - start);

            // Booting again reloads the save, so these stats show what the game over stored.
            StartGame();
            Assert.Equal(score, Stats.SurikenHighScoreRP.Value);
            Assert.Equal(1, Stats.SurikenLevelGameCountRP.Value);
            Assert.Equal(1, Stats.TotalGamesCountRP.Value);
        }

        [Fact]
        public void DzenTotalIsTheProductOfItsThreeRounds()
        {
            StartGame();
            // A Flame high score of 10 is saved before the restart. OpenLevel then has to find a
            // tappable Dzen button.
            Stats.FlameHighScoreRP.Value = 10;
            GameLogicController.Instance.SaveGame();
            StartGame(1);

            var printed = Printed(() => PlayLevel("Dzen", dodge: false));

            var rounds = HazardManager.Instance.RoundsToPlay.Select(r => r.Score.Value).ToArray();
            // Dzen's total is the product of its round scores. Rounds of 2, 3 and 4 give 24, while
            // their sum is 9, so asserting that product and sum differ proves the rounds are
            // multiplied.
            var total = rounds.Aggregate(1, (a, b) => a * b);
            Assert.Equal(3, rounds.Length);
            Assert.NotEqual(rounds.Sum(), total);
            Assert.InRange(total, 1, 99);
            Assert.Equal(total.ToString(), ScoreText.text);
            Assert.Equal(total, Stats.DzenHighScoreRP.Value);
            Assert.Equal(1, Stats.DzenLevelGameCountRP.Value);
            Assert.False(Engine.Find("GUI/GameOver/Completed").activeSelf);
            // The newline right after "stars 0" requires the line to end there, with no ",
            // completed" suffix as in the one-star case.
            Assert.Contains("stars 0" + Environment.NewLine, Printed(Program.Show));
            Assert.NotEqual(Menu<GameOverMenuPresenter>().completedColor, ScoreText.color);
            Assert.DoesNotContain("stars_gained", printed);
        }

        [Fact]
        public void FreeCoinsGive400GoldOnceAndStartTheCooldown()
        {
            StartGame();
            PlayLevel("Suriken", dodge: false);
            var gold = Data.GoldRP.Value;

            Tap("GUI/GameOver/Coins/FreeCoins/Button");

            Assert.Equal(gold + 400, Data.GoldRP.Value);
            // The cooldown is stamped with the local clock, so the stamp must fall within the last
            // minute.
            Assert.InRange(Data.LastFreeCoinsTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Engine.Wait(2);
            // Engine.Tap returns false when the button cannot be tapped. Two seconds later, it is
            // still locked.
            Assert.False(Engine.Tap("GUI/GameOver/Coins/FreeCoins/Button"));
            Assert.Equal(gold + 400, Data.GoldRP.Value);

            // Retry plays another game without dodging, and the button must still be locked at the
            // new game over.
            Tap("GUI/GameOver/Retry");
            Assert.True(Engine.WaitUntil(ButtonsEnabled, 120));
            Assert.False(Engine.Tap("GUI/GameOver/Coins/FreeCoins/Button"));
        }

        [Fact]
        public void WatchedVideoGives700GoldAndSavesIt()
        {
            StartGame();
            PlayLevel("Suriken", dodge: false);
            var gold = Data.GoldRP.Value;

            Tap("GUI/GameOver/Coins/WatchVideo");
            Engine.Step(2);

            Assert.Equal(gold + 700, Data.GoldRP.Value);
            Assert.Equal("You gained 700 gold!", Engine.Find("GUI/Reward/Description").GetComponent<Text>().text);
            // Booting again proves that the 700 gold was saved.
            StartGame();
            Assert.Equal(gold + 700, Data.GoldRP.Value);
        }

        [Fact]
        public void VideoThatFailsToLoadShowsAPopupAndGivesNothing()
        {
            StartGame();
            // These defaults carry an empty admob_rewarded_video_id. With them, the test expects
            // the video request to fail.
            FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>
            {
                { "ads_disabled", false }, { "admob_video_id", "YOUR_VIDEO_AD_UNIT_ID" }, { "admob_rewarded_video_id", "" },
                { "ads_after_game_count", 3 }, { "free_coins_amount", 400 }, { "ad_reward_amount", 700 }
            });
            PlayLevel("Suriken", dodge: false);
            var gold = Data.GoldRP.Value;

            Tap("GUI/GameOver/Coins/WatchVideo");
            Engine.Step(2);

            Assert.Equal("Couldn't retrieve video ad", Engine.Find("GUI/Popup/Text").GetComponent<Text>().text);
            // Only OK is usable, because the Cancel group does not block raycasts.
            Assert.False(Engine.Find("GUI/Popup/Cancel").GetComponent<CanvasGroup>().blocksRaycasts);
            Tap("GUI/Popup/Ok/OK");
            // Closing the popup leaves the gold unchanged.
            Assert.Equal(gold, Data.GoldRP.Value);
        }

        private static Text ScoreText => Engine.Find("GUI/GameOver/Score").GetComponent<Text>();

        /// <summary>
        /// Returns false when the Exit button is absent, as well as when it is not interactable.
        /// </summary>
        private static bool ButtonsEnabled() => Engine.Find("GUI/GameOver/Exit")?.GetComponent<Selectable>().interactable == true;

        /// <summary>Opens the level from the main menu, pauses it for the given seconds, and plays it until the game
        /// over screen's buttons unlock.</summary>
        private static void PlayLevel(string level, bool dodge, float pause = 0)
        {
            OpenLevel(level);
            // Back pauses the arena, and the test waits the given seconds before resuming.
            if (pause > 0)
            {
                Engine.Back();
                Engine.Wait(pause);
                Tap("GUI/Pause/Resume");
            }
            // Each pass is one frame or one swipe. The limit of 600 * 60 = 36,000 passes is about
            // ten minutes at 60 frames a second, after which the game counts as stuck.
            for (var frame = 0; !ButtonsEnabled(); frame++)
            {
                Assert.True(frame < 600 * 60, "the game did not end");
                var player = HazardManager.Instance.CurrentPlayerObject.Value?.GetComponent<PlayerController>();
                // Dodges only for a player that is alive and idle. Otherwise, or when Escape
                // returns null, the loop just steps a frame.
                var step = dodge && player != null && player.Alive.Value && player.PlayerState.Value == PlayerController.State.Idle
                    ? Escape(player.CurrentPosition) : null;
                if (step == null) Engine.Step();
                else Engine.Swipe(Scenes.SwipeStart, Scenes.SwipeStart + step.Value * 300);
            }
        }

        /// <summary>What a player does: a swipe toward the nearest cell off the lines of the edge markers and of the
        /// hazards still coming, or null when the player's cell is off them.</summary>
        private static Vector2? Escape(Cell from)
        {
            // Markers carry zero velocity, and hazards without a Rigidbody2D are treated the same
            // way.
            var still = new Vector2(0, 0);
            var threats = Resources.FindObjectsOfTypeAll<HazardHighLight>().Select(h => ((Vector2)h.transform.position, still))
                .Concat(Resources.FindObjectsOfTypeAll<Hazard>().Select(h => ((Vector2)h.transform.position, h.GetComponent<Rigidbody2D>()?.velocity ?? still)))
                .ToList();
            // Safe maps a cell to world space as (-2.5 + column, 2.5 - row), so column 0, row 0 is
            // (-2.5, 2.5). A cell is unsafe when any threat that has not already passed it lies on
            // the cell's column or row line.
            bool Safe((int c, int r) cell)
            {
                var at = new Vector2(-2.5f + cell.c, 2.5f - cell.r);
                foreach (var (p, v) in threats)
                {
                    var speed = (float)Math.Sqrt(v.x * v.x + v.y * v.y);
                    var moving = speed > 0;
                    // The dot product divided by speed is the cell's distance along the hazard's
                    // path; a value below -0.7 means the hazard is already past. For example, a
                    // hazard at (0, 0) moving at (2, 0) ignores a cell at (-1.5, 0), because -3 <
                    // -1.4.
                    if (moving && (at - p).x * v.x + (at - p).y * v.y < -0.7f * speed) continue;
                    // A threat guards a column when it moves mostly vertically, or when a still
                    // marker is farther from centre in y than in x; otherwise it guards a row.
                    var vertical = moving ? Math.Abs(v.y) > Math.Abs(v.x) : Math.Abs(p.y) > Math.Abs(p.x);
                    // Cell centres are 1 apart, so the 0.9 threshold flags only the one column or
                    // row the line passes through. For example, a marker at (0.5, 3.2) guards
                    // column 3, whose x is 0.5.
                    if (vertical ? Math.Abs(at.x - p.x) < 0.9f : Math.Abs(at.y - p.y) < 0.9f) return false;
                }
                return true;
            }
            var start = (from.column, from.row);
            // Null means stay, because the player is already off every line.
            if (Safe(start)) return null;
            // Row - 1 pairs with an Up swipe, because rows count down. The order up, down, left,
            // right settles ties between equally near cells.
            var moves = new[] { (0, -1, new Vector2(0, 1)), (0, 1, new Vector2(0, -1)), (-1, 0, new Vector2(-1, 0)), (1, 0, new Vector2(1, 0)) };
            // firstStep records, for each reached cell, the swipe out of the start that leads to
            // it, and it doubles as the visited set.
            var firstStep = new Dictionary<(int, int), Vector2> { [start] = still };
            var queue = new Queue<(int c, int r)>(new[] { start });
            while (queue.Count > 0)
            {
                var cell = queue.Dequeue();
                foreach (var (dc, dr, swipe) in moves)
                {
                    var next = (c: cell.c + dc, r: cell.r + dr);
                    // Skips cells outside 0 to 5 on either axis, as well as cells already reached.
                    if (next.c < 0 || next.c > 5 || next.r < 0 || next.r > 5 || firstStep.ContainsKey(next)) continue;
                    // Neighbours of the start take their own swipe; deeper cells inherit their
                    // parent's first swipe.
                    firstStep[next] = cell == start ? swipe : firstStep[cell];
                    // Breadth-first order makes the first safe cell found one of the nearest.
                    if (Safe(next)) return firstStep[next];
                    queue.Enqueue(next);
                }
            }
            // No reachable cell is safe, so the caller steps a frame instead.
            return null;
        }
    }
}
