/*
 * Drives the game from a command script. It sets the screen and, optionally, the data folder, then
 * registers the scenes and loads scene 0. It then reads commands from standard input until "quit"
 * or the end of input. Execute handles each command: it forwards it to EngineHost, clicks a named
 * button through Press, or prints what is visible through Look.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: registers the scenes, loads scene 0, then runs typed commands from standard input,
    /// one a line, and writes the log to standard output.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            EngineHost.SetScreen(1080, 1920, 420);
            // "--data <folder>" sets the persistent data path; a "--data" with nothing after it is
            // ignored.
            int data = Array.IndexOf(args, "--data");
            if (data >= 0 && data + 1 < args.Length)
                EngineHost.SetPersistentDataPath(args[data + 1]);
            Scenes.Register();
            EngineHost.LoadScene(0);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines and lines starting with # are skipped and not echoed.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line.Trim());
                // The line is split on spaces with empty entries dropped, so "down  10 20" gives
                // three words. Execute returns false only for quit.
                if (!Execute(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    break;
            }
        }

        /// <summary>
        /// Uses the invariant culture, so "1.5" always parses with a dot.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static bool Execute(string[] words)
        {
            // words[0] always exists, because empty lines never reach here. Arguments by command:
            // frames takes a count, down and move take x and y, press takes a button name, and
            // focus takes on or off.
            switch (words[0])
            {
                case "frames": EngineHost.Frames(int.Parse(words[1])); break;
                case "down": EngineHost.PointerDown(Number(words[1]), Number(words[2])); break;
                case "move": EngineHost.PointerMove(Number(words[1]), Number(words[2])); break;
                case "up": EngineHost.PointerUp(); break;
                case "press": Press(words[1]); break;
                case "look": Look(); break;
                // Any word other than "on" turns focus off.
                case "focus": EngineHost.Focus(words[1] == "on"); break;
                case "online": EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork); break;
                case "offline": EngineHost.SetReachability(NetworkReachability.NotReachable); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            return true;
        }

        static void Press(string name)
        {
            // If several buttons share the name, the first one found is used.
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            // If no button matches, a message is printed. A found button that is not active or not
            // interactable is passed over without a message; otherwise its click runs through
            // EngineHost.Run.
            if (button == null)
                Console.WriteLine("no active button " + name);
            else if (button.IsActive() && button.interactable)
                EngineHost.Run(() => button.onClick.Invoke());
        }

        /// <summary>The active objects that show something, with their screen positions.</summary>
        static void Look()
        {
            // Without a main camera, screen positions print as (0, 0).
            var camera = Camera.main;
            foreach (var renderer in UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.enabled))
            {
                var p = renderer.transform.position;
                var s = camera != null ? camera.WorldToScreenPoint(p) : Vector3.zero;
                string what = renderer is SpriteRenderer sprite ? "sprite " + (sprite.sprite != null ? sprite.sprite.name : "none")
                    : "material " + (renderer.sharedMaterial != null ? renderer.sharedMaterial.name : "none");
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0}: {1} at ({2:0.0}, {3:0.0}, {4:0.0}) screen ({5:0}, {6:0})", renderer.name, what, p.x, p.y, p.z, s.x, s.y));
            }
            foreach (var graphic in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => g.enabled))
            {
                var p = graphic.transform.position;
                var size = graphic.rectTransform.sizeDelta;
                // The checks run in order. A Text is always reported as text, then any graphic on
                // a button as button. Only after that is an Image with a fillAmount of 0.25
                // reported as "image fill 0.25".
                string what = graphic is Text text ? "text \"" + text.text + "\""
                    : graphic.GetComponent<Button>() != null ? "button"
                    : graphic is Image image && image.fillAmount < 1 ? "image fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
                    : "image";
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0}: {1} at ({2:0}, {3:0}) size {4:0}x{5:0}", graphic.name, what, p.x, p.y, size.x, size.y));
            }
        }
    }
}
