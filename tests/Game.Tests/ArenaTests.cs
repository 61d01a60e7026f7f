/*
 * Drives the Suriken arena with simulated swipes and taps, then checks the player, hazards,
 * boosters, coins and pause menu against saved stats and the printed scene. Each test boots a
 * fresh game through EnterSuriken and then reads the live PlayerController through the
 * HazardManager singleton, so Player and Hazards must only be read once the arena has loaded.
 * Swipe pairs each input with a wait for the move to end, so the next assertion never sees a
 * player mid-step. Printed(Program.Show) captures a text dump of the scene, which the tests match
 * against expected marker, booster and coin lines.
 */
using Assets.Scripts.GameManager;
using Assets.Scripts.Hazards;
using Example;
using GraphicsInterface.Menu.Pause;
using Spawnables.Boosters;
using Spawnables.Coins;
using Spawnables.Hazards;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ArenaTests : GameTest
    {
        /// <summary>
        /// These are screen-space swipe directions. Up is positive y but lowers the grid row,
        /// because rows count down from the top.
        /// </summary>
        private static readonly Vector2 Up = new Vector2(0, 1), Down = new Vector2(0, -1), Left = new Vector2(-1, 0), Right = new Vector2(1, 0);

        private static HazardManager Hazards => HazardManager.Instance;

        /// <summary>
        /// Resolved on every read, so after a restart it follows the new arena's player object.
        /// </summary>
        private static PlayerController Player => Hazards.CurrentPlayerObject.Value.GetComponent<PlayerController>();

        [Fact]
        public void SwipeMovesOneCellAndCountsADodgeButNotOffTheGrid()
        {
            EnterSuriken();
            var player = Player;
            // A fresh Suriken arena puts the player at column 2, row 3.
            Assert.Equal((2, 3), (player.CurrentPosition.column, player.CurrentPosition.row));

            Swipe(Up);
            Assert.Equal((2, 2), (player.CurrentPosition.column, player.CurrentPosition.row));
            // Checks that the transform has reached the cell's position, not only that the logical
            // cell changed.
            Assert.True(player.CurrentPosition.position == (Vector2)player.transform.position, "the player is not on its cell");
            Assert.Equal(1, Stats.TimesDodgedRP.Value);

            // From column 2, the first three swipes reach columns 3, 4 and 5. The fourth pushes
            // against the edge and leaves the player at column 5, and the dodge count of 4 (1 + 3)
            // shows that it is not counted.
            Swipe(Right);
            Swipe(Right);
            Swipe(Right);
            Swipe(Right);

            Assert.True(player.Alive.Value);
            Assert.Equal((5, 2), (player.CurrentPosition.column, player.CurrentPosition.row));
            Assert.Equal(4, Stats.TimesDodgedRP.Value);
        }

        [Fact]
        public void HazardKillsThePlayerAndTheRoundScoresTheAttacksSurvived()
        {
            EnterSuriken();
            var player = Player;
            var round = Hazards.CurrentRound.Value;
            var survived = 0;
            // Where(count > 0) keeps the last positive attack count, so survived holds the count
            // seen before the player died.
            Hazards.AttackCount.Where(count => count > 0).Subscribe(count => survived = count);
            // Waiting for a HazardHighLight first makes sure the printed scene contains a marker
            // line.
            Assert.True(Engine.WaitUntil(() => Object.FindObjectOfType<HazardHighLight>() != null, 5), "no marker appeared");
            // Top and bottom markers name a column; left and right markers name a row.
            Assert.Matches(@"marker (Top|Bottom), column \d|marker (Left|Right), row \d", Printed(Program.Show));

            // The player never moves in this test, so a hazard is expected to hit within 60
            // seconds.
            Assert.True(Engine.WaitUntil(() => !player.Alive.Value, 60), "no hazard hit the player");

            Assert.Equal(1, Stats.SurikenDeathsCountRP.Value);
            Assert.Equal(1, Stats.TotalDeathsRP.Value);
            Assert.True(survived > 0);
            // The round's score must equal the last attack count seen while the player was alive.
            Assert.Equal(survived, round.Score.Value);
        }

        [Fact]
        public void FlashBoosterIsSpentAndSpeedsThePlayerUpForItsTime()
        {
            EnterSuriken();
            var player = Player;
            var flash = Engine.Find("GUI/Arena/Flash").GetComponent<Button>();
            var owned = Data.Inventory.InventoryItemList.GetBoosterItem<SpeedBooster>();
            // The button is checked only once the round runs, at which point it reflects the empty
            // inventory.
            Assert.True(Engine.WaitUntil(() => Hazards.ManagerState.Value == HazardManager.HazardManagerState.Running, 3));
            Assert.False(flash.interactable);

            // Adding one SpeedBooster makes the button usable; tapping it then spends the item,
            // taking the count from 1 to 0.
            owned.IncrementCount();
            Assert.True(flash.interactable);
            var speed = player.moveSpeed;
            Tap("GUI/Arena/Flash");

            Assert.Equal(0, owned.Count.Value);
            Assert.True(Engine.WaitUntil(() => player.ActiveBooster.Value != null, 1), "the booster did not start");
            // While the booster is active, moveSpeed doubles (for example 4 becomes 8) and
            // Time.timeScale halves to 0.5.
            Assert.Equal(speed * 2, player.moveSpeed);
            Assert.Contains("booster FlashBooster", Printed(Program.Show));
            Assert.Equal(0.5f, Time.timeScale);
            // Within 10 seconds, the speed and the time scale both return to their values from
            // before the tap.
            Assert.True(Engine.WaitUntil(() => player.ActiveBooster.Value == null, 10), "the booster did not end");
            Assert.True(player.Alive.Value);
            Assert.Equal(speed, player.moveSpeed);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PickingUpACoinAddsItsGold()
        {
            EnterSuriken();
            var player = Player;
            Coin coin = null;
            // The assignment inside the condition captures the first coin found.
            Assert.True(Engine.WaitUntil(() => (coin = Object.FindObjectOfType<Coin>()) != null, 5), "no coin appeared");
            var gold = Data.GoldRP.Value;

            var target = (Vector2)coin.transform.position;
            // World positions map to cells as column = (int)(x + 2.5) and row = (int)(2.5 - y), so
            // a coin at (0.5, -1.5) is at column 3, row 4. The loops below swipe horizontally,
            // then vertically, until the player's cell position equals the coin's.
            Assert.Contains($"coin {coin.name} at column {(int)(target.x + 2.5f)}, row {(int)(2.5f - target.y)}, gold {coin.goldAmount}", Printed(Program.Show));
            while (player.CurrentPosition.position.x < target.x) Swipe(Right);
            while (player.CurrentPosition.position.x > target.x) Swipe(Left);
            while (player.CurrentPosition.position.y < target.y) Swipe(Up);
            while (player.CurrentPosition.position.y > target.y) Swipe(Down);

            // The pickup is awaited for up to a second after the last swipe.
            Assert.True(Engine.WaitUntil(() => Data.GoldRP.Value != gold, 1), "the coin was not picked up");
            Assert.Equal(gold + coin.goldAmount, Data.GoldRP.Value);
        }

        [Fact]
        public void BackPausesResumeGoesOnAndRestartOrExitStopsTheOldArena()
        {
            EnterSuriken();
            var pause = Menu<PauseMenuPresenter>();

            // Back opens the pause menu and freezes time at 0.
            Engine.Back();
            Assert.Equal(0f, Time.timeScale);
            Assert.True(pause.IsShown());

            Tap("GUI/Pause/Resume");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Engine.WaitUntil(() => !pause.IsShown(), 1));

            // The old HazardManager is kept so the test can prove it stops: its AttackCount must
            // not change during the 3 seconds after the restart.
            var first = Hazards;
            Engine.Back();
            Tap("GUI/Pause/Restart");
            // Requiring a different HazardManager instance means the old arena, still loaded,
            // cannot satisfy the wait.
            Assert.True(Engine.WaitUntil(() => RoundRunning() && Hazards != first, 10), "the arena did not restart");
            var attacks = first.AttackCount.Value;
            Engine.Wait(3);
            Assert.Equal(attacks, first.AttackCount.Value);

            var second = Hazards;
            Engine.Back();
            Tap("GUI/Pause/Exit");
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/MainMenu") != null, 3), "the menu did not load");
            Assert.Equal(1f, Time.timeScale);
            attacks = second.AttackCount.Value;
            Engine.Wait(3);
            Assert.Equal(attacks, second.AttackCount.Value);
            // No marker or hazard may outlive the arena after Exit.
            Assert.Null(Object.FindObjectOfType<HazardHighLight>());
            Assert.Null(Object.FindObjectOfType<Spawnables.Hazards.Object.Hazard>());
        }

        /// <summary>
        /// Both steps assert, so a test fails here if either the menu or the round does not start.
        /// </summary>
        private static void EnterSuriken(int seed = 0)
        {
            StartGame(seed);
            OpenLevel("Suriken");
        }

        /// <summary>Swipes across the screen in the direction and waits for the move, if any, to end.</summary>
        private static void Swipe(Vector2 direction)
        {
            Engine.Swipe(Scenes.SwipeStart, Scenes.SwipeStart + direction * 300);
            // A swipe against the grid edge may never enter Moving. Waiting for "not Moving"
            // covers both that case and a completed move.
            Assert.True(Engine.WaitUntil(() => Player.PlayerState.Value != PlayerController.State.Moving, 1), "the move did not end");
        }
    }
}
