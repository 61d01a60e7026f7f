// The start: builds the scenes, loads the preloader and plays the game from commands on standard input, one a
// line: tap PATH, swipe up|down|left|right, back, wait SECONDS, show, quit.
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.GameManager;
using GraphicsInterface.Menu.Base;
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

        /// <summary>The stand-in for the screen: the shown menus with their texts and buttons, the gold and the arena.</summary>
        private static void Show()
        {
            foreach (var menu in Resources.FindObjectsOfTypeAll<GUIMenuPresenterBase>().Where(m => m.gameObject.activeInHierarchy && m.IsShown()))
            {
                Console.WriteLine("menu " + Path(menu.gameObject));
                foreach (var text in Below<Text>(menu.gameObject).Where(t => t.enabled && t.text.Length > 0))
                    Console.WriteLine("  " + Path(text.gameObject) + ": " + text.text.Replace("\n", " "));
                foreach (var button in Below<Selectable>(menu.gameObject).Where(b => Engine.CanTap(b.gameObject)))
                    Console.WriteLine("  tap " + Path(button.gameObject) + (button is Toggle toggle ? (toggle.isOn ? " (on)" : " (off)") : ""));
            }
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
                Console.WriteLine($"player at column {cell.column}, row {cell.row}{(controllerOfPlayer.Alive.Value ? "" : ", dead")}");
            }
            foreach (var hazard in Resources.FindObjectsOfTypeAll<Hazard>().Where(h => h.gameObject.activeInHierarchy))
                Console.WriteLine($"hazard {hazard.GetType().Name} at {hazard.transform.position}");
        }

        private static T[] Below<T>(GameObject root) where T : Component =>
            Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.activeInHierarchy && IsBelow(c.transform, root.transform)).ToArray();

        private static bool IsBelow(Transform t, Transform root) => t != null && (t == root || IsBelow(t.parent, root));

        private static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }
}
