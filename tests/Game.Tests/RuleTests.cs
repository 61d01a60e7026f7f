/*
 * Xunit tests that pin down the game rules other code depends on: grid moves and neighbours, list
 * stepping, player-data serialization, inventory limits, attack-type order, spawn-point picking,
 * attack delay and hazard count, star thresholds, stats totals and the shop counter's bounds. Most
 * classes derive from RuleTest, which starts a game and opens the Suriken level, so the grid,
 * rounds and spawn points under test are the ones that level builds. Shared game state comes
 * through the GameTest base (Data, Stats, Engine), so every test that touches it starts a game
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Arena;
using Assets.Scripts.GameManager;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.GameOver;
using Player;
using Player.Inventory;
using Serialization;
using Spawnables.Boosters;
using Spawnables.Hazards;
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.AttackTypes.PointsGetter;
using Spawnables.Hazards.AttackTypes.TypeGetter;
using Store;
using UnityEngine;
using Xunit;
using Grid = Arena.Grid;

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, one class per rule group; the arena comes from playing the Suriken level.</summary>
    public abstract class RuleTest : GameTest
    {
        /// <summary>
        /// Starts the game before opening the level, the order every helper here follows; the seed
        /// defaults to 0, so tests that pass none all play the same seed.
        /// </summary>
        protected static HazardManager PlaySuriken(int seed = 0)
        {
            StartGame(seed);
            return OpenLevel("Suriken");
        }

        /// <summary>
        /// Single throws if the store holds no product named "Shield" or more than one, so renaming
        /// or duplicating it fails every test that uses this property.
        /// </summary>
        protected static BoosterStoreItem Shield => (BoosterStoreItem)StoreManager.Instance
            .GetCollectionOfType<BoosterStoreItem>().storeItems.Single(i => i.productName == "Shield");
    }

    public class GridRuleTests : RuleTest
    {
        [Fact]
        public void EdgesBlockMovesAndNeighboursAreOneStepAway()
        {
            var grid = PlaySuriken().grid;
            var cells = grid.Cells;

            // Cells are indexed [column, row] on a 6 by 6 grid with row 0 at the top, so Up is
            // blocked on row 0, Left on column 0, Right on column 5 and Bottom on row 5, while the
            // cell one step inside each edge can still move outward.
            Assert.False(grid.CanMove(cells[3, 0], Grid.MoveDirection.Up));
            Assert.True(grid.CanMove(cells[3, 1], Grid.MoveDirection.Up));
            Assert.False(grid.CanMove(cells[0, 3], Grid.MoveDirection.Left));
            Assert.True(grid.CanMove(cells[1, 3], Grid.MoveDirection.Left));
            Assert.False(grid.CanMove(cells[5, 3], Grid.MoveDirection.Right));
            Assert.True(grid.CanMove(cells[4, 3], Grid.MoveDirection.Right));
            Assert.False(grid.CanMove(cells[3, 5], Grid.MoveDirection.Bottom));
            Assert.True(grid.CanMove(cells[3, 4], Grid.MoveDirection.Bottom));
            // None is not a real direction, and CanMove is expected to throw ArgumentException for
            // it rather than return false.
            Assert.Throws<ArgumentException>(() => grid.CanMove(cells[3, 3], Grid.MoveDirection.None));

            var spawn = grid.PlayerSpawnCell;
            Assert.Equal((2, 3), (spawn.column, spawn.row));
            // Up lowers the row and Bottom raises it, so from the spawn at column 2, row 3, Up
            // gives cells[2, 2] and Bottom gives cells[2, 4].
            Assert.Same(cells[2, 2], grid.GetCellFromDirection(spawn, Grid.MoveDirection.Up));
            Assert.Same(cells[1, 3], grid.GetCellFromDirection(spawn, Grid.MoveDirection.Left));
            Assert.Same(cells[3, 3], grid.GetCellFromDirection(spawn, Grid.MoveDirection.Right));
            Assert.Same(cells[2, 4], grid.GetCellFromDirection(spawn, Grid.MoveDirection.Bottom));
            // Stepping off the grid gives null rather than throwing, unlike CanMove with None.
            Assert.Null(grid.GetCellFromDirection(cells[0, 0], Grid.MoveDirection.Up));
            Assert.Null(grid.GetCellFromDirection(cells[0, 0], Grid.MoveDirection.Left));
            Assert.Null(grid.GetCellFromDirection(cells[5, 5], Grid.MoveDirection.Right));
            Assert.Null(grid.GetCellFromDirection(cells[5, 5], Grid.MoveDirection.Bottom));

            for (var column = 0; column < 6; column++)
                for (var row = 0; row < 6; row++)
                {
                    Assert.Equal((column, row), (cells[column, row].column, cells[column, row].row));
                    // x grows by xShift per column and y falls by yShift per row, so cells[2, 3]
                    // sits at (cellStartXPos + 2 * xShift, cellStartYPos - 3 * yShift).
                    Assert.Equal(new Vector2(grid.cellStartXPos + column * grid.xShift, grid.cellStartYPos - row * grid.yShift),
                        cells[column, row].position);
                }
        }
    }

    public class NextPreviousRuleTests
    {
        [Fact]
        public void StepsWithinTheListWithoutWrapping()
        {
            IList<string> list = new[] { "first", "middle", "last" };

            Assert.Equal("middle", list.Next("first"));
            Assert.Equal("last", list.Next("middle"));
            // Neither method wraps: Next of the last item and Previous of the first both give
            // null.
            Assert.Null(list.Next("last"));
            Assert.Equal("first", list.Next(null));
            // Next treats null and an item not in the list alike and returns the first element,
            // whereas Previous returns the first for null but null for an absent item.
            Assert.Equal("first", list.Next("absent"));

            Assert.Null(list.Previous("first"));
            Assert.Equal("first", list.Previous("middle"));
            Assert.Equal("middle", list.Previous("last"));
            Assert.Equal("first", list.Previous(null));
            Assert.Null(list.Previous("absent"));
        }
    }

    public class XSerializerRuleTests : RuleTest
    {
        [Fact]
        public void PlayerDataRoundTripKeepsGoldStatsAndItemsAndUnknownRootThrows()
        {
            StartGame();
            // The copy is read through the plain Gold and PlayerStats fields, so setting the RP
            // values must reach what gets serialized.
            Data.GoldRP.Value = 1234;
            Stats.SurikenLevelGameCountRP.Value = 7;
            Stats.DzenHighScoreRP.Value = 4321;
            Data.Inventory.InventoryItemList.Add(new BoosterInventoryItem(Shield));
            var serializer = new XSerializer(typeof(PlayerData));

            var copy = serializer.Deserialize<PlayerData>(serializer.Serialize(Data));

            Assert.Equal(1234, copy.Gold);
            Assert.Equal(7, copy.PlayerStats.SurikenLevelGameCount);
            Assert.Equal(4321, copy.PlayerStats.DzenHighScore);
            Assert.Equal(Data.SelectedPlayerHash, copy.SelectedPlayerHash);
            // Entries are compared by type, hash, count and limit in sequence, so the round trip
            // must keep entry order and restore each entry as its own subclass.
            Assert.Equal(
                Data.Inventory.InventoryItemList.InventoryItems.Select(i => (i.GetType(), i.Hash, i._count, i.MaxItemLimitation)),
                copy.Inventory.InventoryItemList.InventoryItems.Select(i => (i.GetType(), i.Hash, i._count, i.MaxItemLimitation)));
            Assert.Contains(copy.Inventory.InventoryItemList.InventoryItems, i => i is BoosterInventoryItem && i.Hash == Shield.hash && i._count == 1);
            // The new game's inventory already holds a PersistentInventoryItem beside the added
            // booster, so the list mixes item types.
            Assert.Contains(copy.Inventory.InventoryItemList.InventoryItems, i => i is PersistentInventoryItem);

            // A root element that names no known type throws KeyNotFoundException, and its message
            // must name the type that was expected.
            var error = Assert.Throws<KeyNotFoundException>(() => serializer.Deserialize<PlayerData>("<NotPlayerData Gold=\"5\" />"));
            Assert.Contains(typeof(PlayerData).FullName, error.Message);
        }
    }

    public class InventoryLimitRuleTests : RuleTest
    {
        [Fact]
        public void AddingAnOwnedItemRaisesItsCountUntilTheLimitThenThrows()
        {
            StartGame();
            var list = Data.Inventory.InventoryItemList;
            // The Shield entry exists before any Shield is added; adding raises its count,
            // starting from 0, instead of appending a new entry.
            var entry = list.GetItem(Shield);
            var entries = list.InventoryItems.Count;

            list.Add(new BoosterInventoryItem(Shield));
            Assert.Equal(1, entry.Count.Value);
            Assert.False(entry.MaxItemLimitationReached.Value);
            list.Add(new BoosterInventoryItem(Shield));
            Assert.Equal(2, entry.Count.Value);
            // Shield's limit is 2 here, and the flag turns true as soon as the count reaches the
            // limit, not only when it passes it.
            Assert.True(entry.MaxItemLimitationReached.Value);

            // A third add throws "Can't add item" and leaves the count, the number of entries and
            // the entry object itself unchanged.
            Assert.Equal("Can't add item", Assert.ThrowsAny<Exception>(() => list.Add(new BoosterInventoryItem(Shield))).Message);
            Assert.Equal(2, entry.Count.Value);
            Assert.Equal(entries, list.InventoryItems.Count);
            Assert.Same(entry, list.GetItem(Shield));
        }
    }

    public class AttackTypeGetterRuleTests : RuleTest
    {
        [Fact]
        public void OrderExecutionGetterCyclesEnabledTypesByOrderAndWraps()
        {
            var rounds = PlaySuriken().rounds;
            HazardAttackType first = rounds[0].attackTypes[0], second = rounds[0].attackTypes[1], other = rounds[1].attackTypes[0];
            // Orders 0, 1 and 0 come from the level itself; disabling other leaves two enabled
            // types, and the array is passed out of order to show the getter goes by
            // executionOrder, not position.
            Assert.Equal((0, 1, 0), (first.executionOrder, second.executionOrder, other.executionOrder));
            other.disabled = true;
            var types = new[] { second, other, first };
            var getter = new OrderExecutionGetter();

            var picks = Enumerable.Range(0, 5).Select(_ => getter.GetAttackType(types)).ToArray();

            // Picks alternate orders 0 and 1 and wrap back to 0 after the highest.
            Assert.Equal(new[] { first, second, first, second, first }, picks);
            second.disabled = true;
            // With one enabled type left, that type comes back on every call.
            Assert.Same(first, getter.GetAttackType(types));
            Assert.Same(first, getter.GetAttackType(types));

            second.disabled = false;
            (first.executionOrder, second.executionOrder) = (1, 2);
            // A fresh getter is made so the cycle restarts; orders 1 and 2 give the same
            // alternation as 0 and 1, so only relative order matters.
            getter = new OrderExecutionGetter();
            Assert.Equal(new[] { first, second, first }, Enumerable.Range(0, 3).Select(_ => getter.GetAttackType(types)));
            (first.executionOrder, second.executionOrder) = (0, 0);
            getter = new OrderExecutionGetter();
            // With both orders at 0, second, the earlier of the tied types in the array, is
            // returned every time rather than alternating.
            Assert.Equal(new[] { second, second, second }, Enumerable.Range(0, 3).Select(_ => getter.GetAttackType(types)));
        }

        [Fact]
        public void FireGetterGivesFirstSecondFirstSecondFirstLastAndRepeats()
        {
            var rounds = PlaySuriken().rounds;
            HazardAttackType first = rounds[2].attackTypes[0], second = rounds[2].attackTypes[1], last = rounds[0].attackTypes[1];
            // last shares executionOrder 1 with second, so the picks are fixed by array position,
            // 0, 1, 0, 1, 0, 2, rather than by order alone.
            Assert.Equal((0, 1, 1), (first.executionOrder, second.executionOrder, last.executionOrder));
            var getter = new FireAttackTypeGetter();

            var picks = Enumerable.Range(0, 12).Select(_ => getter.GetAttackType(new[] { first, second, last })).ToList();

            var cycle = new[] { first, second, first, second, first, last };
            // Twelve picks are two full six-step cycles, so the pattern restarts right after last.
            Assert.Equal(cycle.Concat(cycle), picks);
        }
    }

    public class PointsGetterRuleTests : RuleTest
    {
        [Fact]
        public void RandomPointsComeFromBothPoolsWithoutSharingAColumnOrRow()
        {
            var points = PlaySuriken().spawnPoints;
            var getter = new RandomPointsGetter();
            bool IsAcross(SpawnPoint p) => p.spawnLine == SpawnPoint.SpawnLine.Top || p.spawnLine == SpawnPoint.SpawnLine.Bottom;

            for (var draw = 0; draw < 200; draw++)
            {
                // hazardCount runs 3, 4, 5, 6 and repeats over the 200 draws.
                var hazardCount = 3 + draw % 4;
                var picked = getter.GetSpawnPoints(points, hazardCount);

                Assert.Equal(hazardCount, picked.Length);
                Assert.All(picked, p => Assert.Contains(p, points));
                var across = picked.Where(IsAcross).ToList();
                var sides = picked.Where(p => !IsAcross(p)).ToList();
                // Every draw has at least one Top or Bottom point and at least two side points;
                // across points never share a column and side points never share a row, e.g. 3
                // hazards give exactly 1 across and 2 sides.
                Assert.InRange(across.Count, 1, hazardCount - 2);
                Assert.Equal(across.Count, across.Select(p => p.column).Distinct().Count());
                Assert.Equal(sides.Count, sides.Select(p => p.row).Distinct().Count());
            }
        }

        [Fact]
        public void OneLinePointsAreDistinctPointsOfTheGivenLine()
        {
            var all = PlaySuriken().spawnPoints;
            var line = all.Where(p => p.spawnLine == SpawnPoint.SpawnLine.Left).ToList();
            var getter = new OneLinePointsGetter();

            for (var draw = 0; draw < 100; draw++)
            {
                // Requested counts run 1 to line.Count and repeat, so every size from one point up
                // to the whole line is drawn.
                var picked = getter.GetSpawnPoints(line, 1 + draw % line.Count);

                Assert.Equal(1 + draw % line.Count, picked.Length);
                // No point may be picked twice in one draw.
                Assert.Equal(picked.Length, picked.Distinct().Count());
                Assert.All(picked, p => Assert.Contains(p, line));
            }
            Assert.Equal(6, line.Count);
        }
    }

    public class AttackDelayRuleTests : RuleTest
    {
        [Fact]
        public void DelayStartsAtMaximumAndStopsAtTheFloorAndHazardCountGrowsToMaximum()
        {
            var manager = PlaySuriken();
            var round = manager.CurrentRound.Value;
            // The type that fired is the current one; Single also requires the round to hold
            // exactly two types, and the one that has not fired still sits at its maximum delay.
            Assert.True(Engine.WaitUntil(() => manager.AttackCount.Value > 0, 5), "no attack came");
            var attack = round.CurrentAttackType;
            var waiting = round.attackTypes.Single(a => a != attack);

            Assert.Equal(waiting.maxAttackDelay, waiting.currentAttackDelay);
            var floor = attack.minAttackDelay;
            // The floor must be above criticalAttackDelay, and 60 forced spawns must bring the
            // delay down to minAttackDelay without ever leaving the range.
            Assert.True(floor > attack.criticalAttackDelay);
            var before = attack.currentAttackDelay;
            for (var i = 0; i < 60; i++)
            {
                manager.FireAttackSpawn();
                Assert.InRange(attack.currentAttackDelay, floor, attack.maxAttackDelay);
            }
            Assert.True(before > floor);
            Assert.Equal(floor, attack.currentAttackDelay);

            var steps = waiting.maxHazardCount - waiting.minHazardCount + 1;
            Assert.True(steps > 1);
            // Each read of currentHazardCount is expected to give the next count, e.g. min 2 and
            // max 4 read as 2, 3, 4, and later reads stay within the range.
            var counts = Enumerable.Range(0, steps).Select(_ => waiting.currentHazardCount).ToArray();
            Assert.Equal(Enumerable.Range(waiting.minHazardCount, steps), counts);
            for (var i = 0; i < 20; i++)
                Assert.InRange(waiting.currentHazardCount, waiting.minHazardCount, waiting.maxHazardCount);
        }
    }

    public class StarThresholdRuleTests : RuleTest
    {
        [Fact]
        public void GameOverAwardsTheStarsWhoseThresholdTheScoreReaches()
        {
            // Suriken's thresholds are 10, 25 and 50; a score at a threshold earns that star.
            Assert.Empty(StarsAtGameOver(9));
            Assert.Equal(new[] { 1 }, StarsAtGameOver(10));
            Assert.Equal(new[] { 1, 2 }, StarsAtGameOver(25));
            // Each star gained is reported as its own event line, so a score of 50 yields the
            // counts 1, 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, StarsAtGameOver(50));
        }

        /// <summary>Plays Suriken, ends the round with the given number of attacks survived and returns the star
        /// counts that the game over reported to analytics.</summary>
        private static int[] StarsAtGameOver(int score)
        {
            // The star events are read from console lines, and the original writer is restored in
            // finally so a failed assertion doesn't leave later tests writing into this buffer.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                var manager = PlaySuriken();
                var player = manager.CurrentPlayerObject.Value.GetComponent<PlayerController>();
                // The score is set directly, then the player is killed to bring on the game over.
                manager.AttackCount.Value = score;
                player.Diable.Die(player, "Death_Knife");
                // Game over counts as done once the retry button is interactable, and it must have
                // raised no engine errors.
                Assert.True(Engine.WaitUntil(() => Menu<GameOverMenuPresenter>().retryButton.interactable, 15), "no game over");
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                Console.SetOut(console);
            }
            // Takes the number after "count=" on each matching line, e.g. "event stars_gained
            // level=Suriken count=2" gives 2.
            return output.ToString().Split('\n').Where(l => l.Contains("event stars_gained level=Suriken"))
                .Select(l => int.Parse(l.Substring(l.IndexOf("count=") + 6).Trim())).ToArray();
        }
    }

    public class PlayerStatsRuleTests
    {
        [Fact]
        public void TotalGamesIsTheSumOfTheFourLevelCounts()
        {
            // The stored total of 99 is dropped: after Initialize the total is the sum of the
            // level counts, here 2.
            var stats = new PlayerStats { TotalGamesCount = 99, SurikenLevelGameCount = 2 };
            stats.Initialize();
            Assert.Equal(2, stats.TotalGamesCountRP.Value);

            stats.SurikenLevelGameCountRP.Value = 3;
            // Each level count change updates the total at once, 3 then 4, 9 and 11, and the plain
            // TotalGamesCount field follows it.
            Assert.Equal(3, stats.TotalGamesCountRP.Value);
            stats.CanonLevelGameCountRP.Value = 1;
            Assert.Equal(4, stats.TotalGamesCountRP.Value);
            stats.FlameLevelGameCountRP.Value = 5;
            Assert.Equal(9, stats.TotalGamesCountRP.Value);
            stats.DzenLevelGameCountRP.Value = 2;
            Assert.Equal(11, stats.TotalGamesCountRP.Value);
            Assert.Equal(11, stats.TotalGamesCount);
        }
    }

    public class ImageCounterRuleTests : RuleTest
    {
        [Fact]
        public void CounterInitializesOnceAndRejectsCountsOutsideZeroToMax()
        {
            StartGame();
            var counter = Engine.Find("GUI/Shop/Boosters/Shield/Counter").GetComponent<ImageCounter>();
            var count = Data.Inventory.InventoryItemList.GetItem(Shield).Count;

            // The shop's Shield counter is already initialized by the game start, so a second
            // Initialize throws.
            Assert.Equal("Already initialized", Assert.ThrowsAny<Exception>(() => counter.Initialize(Shield.countLimitation, count)).Message);
            count.Value = Shield.countLimitation;
            // Once the counter watches the shared Count property, setting it above countLimitation
            // or below zero throws, while both ends of the range are accepted.
            Assert.Contains("more than max", Assert.ThrowsAny<Exception>(() => count.Value = Shield.countLimitation + 1).Message);
            count.Value = 0;
            Assert.Contains("less than zero", Assert.ThrowsAny<Exception>(() => count.Value = -1).Message);
        }
    }
}
