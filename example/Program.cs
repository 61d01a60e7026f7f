// The start: builds the scenes, loads the preloader and plays the game from commands on standard input, one a
// line: tap PATH, swipe up|down|left|right, back, wait SECONDS, show, quit.
using System;
using System.Globalization;
using System.Linq;
using Arena;
using Assets.Scripts.GameManager;
using Assets.Scripts.Hazards;
using GraphicsInterface.Menu.Base;
using GraphicsInterface.Menu.GameOver;
using Spawnables;
using Spawnables.Coins;
using Spawnables.Hazards;
using Spawnables.Hazards.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Scenes.Boot();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                var argument = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "tap":
                        Console.WriteLine(Engine.Tap(argument) ? "tapped " + argument : "cannot tap " + argument);
                        Engine.Step();
                        break;
                    case "swipe":
                        Vector2? direction = argument switch
                        {
                            "up" => new Vector2(0, 1),
                            "down" => new Vector2(0, -1),
                            "left" => new Vector2(-1, 0),
                            "right" => new Vector2(1, 0),
                            _ => null
                        };
                        if (direction == null) Console.WriteLine("swipe up, down, left or right");
                        else Engine.Swipe(Scenes.SwipeStart, Scenes.SwipeStart + direction.Value * 300);
                        break;
                    case "back":
                        Engine.Back();
                        break;
                    case "wait":
                        if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) Engine.Wait(seconds);
                        else Console.WriteLine("wait SECONDS");
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("commands: tap PATH, swipe up|down|left|right, back, wait SECONDS, show, quit");
                        break;
                }
            }
        }

        /// <summary>The stand-in for the screen: the shown menus with their texts and buttons, the game over stars, the gold and the arena.</summary>
        public static void Show()
        {
            foreach (var menu in Resources.FindObjectsOfTypeAll<GUIMenuPresenterBase>().Where(m => m.gameObject.activeInHierarchy && m.IsShown()))
            {
                Console.WriteLine("menu " + Path(menu.gameObject));
                foreach (var text in Below<Text>(menu.gameObject).Where(t => t.enabled && t.text.Length > 0))
                    Console.WriteLine("  " + Path(text.gameObject) + ": " + text.text.Replace("\n", " "));
                foreach (var button in Below<Selectable>(menu.gameObject).Where(b => Engine.CanTap(b.gameObject)))
                    Console.WriteLine("  tap " + Path(button.gameObject) + (button is Toggle toggle ? (toggle.isOn ? " (on)" : " (off)") : ""));
            }
            foreach (var gameOver in Resources.FindObjectsOfTypeAll<GameOverMenuPresenter>().Where(m => m.gameObject.activeInHierarchy && m.IsShown()))
                Console.WriteLine($"stars {gameOver.starController.starAnimator.GetInteger("Star")}" + (gameOver.completedPlank.activeSelf ? ", completed plank" : ""));
            var controller = UnityEngine.Object.FindObjectOfType<GameLogicController>();
            if (controller != null) Console.WriteLine("gold " + controller.PlayerData.GoldRP.Value);
            var hazards = UnityEngine.Object.FindObjectOfType<HazardManager>();
            if (hazards == null) return;
            Console.WriteLine($"round {hazards.CurrentRound.Value?.description ?? "over"}, attacks {hazards.AttackCount.Value}, state {hazards.ManagerState.Value}");
            var player = hazards.CurrentPlayerObject.Value;
            if (player != null)
            {
                var controllerOfPlayer = player.GetComponent<PlayerController>();
                var cell = controllerOfPlayer.CurrentPosition;
                var booster = controllerOfPlayer.ActiveBooster.Value;
                Console.WriteLine($"player at column {cell.column}, row {cell.row}{(controllerOfPlayer.Alive.Value ? "" : ", dead")}"
                    + (booster != null ? ", booster " + booster.name : ""));
            }
            foreach (var pickup in Resources.FindObjectsOfTypeAll<SpawnableBase>().Where(p => p.gameObject.activeInHierarchy && p.GetComponentInChildren<SpriteRenderer>().enabled))
                Console.WriteLine((pickup is Coin ? "coin " : "pickup ") + pickup.name + " at " + CellOf(pickup.transform.position)
                    + (pickup is Coin coin ? ", gold " + coin.goldAmount : ""));
            foreach (var marker in Resources.FindObjectsOfTypeAll<HazardHighLight>().Where(m => m.gameObject.activeInHierarchy))
            {
                var point = hazards.spawnPoints.First(p => (Vector2)p.transform.position == (Vector2)marker.transform.position);
                var across = point.spawnLine == SpawnPoint.SpawnLine.Top || point.spawnLine == SpawnPoint.SpawnLine.Bottom;
                Console.WriteLine($"marker {point.spawnLine}, {(across ? "column " + point.column : "row " + point.row)}");
            }
            foreach (var hazard in Resources.FindObjectsOfTypeAll<Hazard>().Where(h => h.gameObject.activeInHierarchy))
                Console.WriteLine($"hazard {hazard.GetType().Name} at {hazard.transform.position}");
        }

        private static string CellOf(Vector2 position)
        {
            var cell = UnityEngine.Object.FindObjectOfType<Grid>().Cells.Cast<Cell>().First(c => c.position == position);
            return $"column {cell.column}, row {cell.row}";
        }

        private static T[] Below<T>(GameObject root) where T : Component =>
            Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.activeInHierarchy && IsBelow(c.transform, root.transform)).ToArray();

        private static bool IsBelow(Transform t, Transform root) => t != null && (t == root || IsBelow(t.parent, root));

        private static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }
}
