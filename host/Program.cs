// The start of the game: loads scene 0, then reads one command a line from standard input (see README) and runs the frames.
using System;
using System.Globalization;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            // the start-up settings: the hardware platform (its index in the platform list) and the headset
            string platform = Environment.GetEnvironmentVariable("RCAC_PLATFORM");
            // An unset or empty variable keeps the Windows default. A value that is not a whole
            // number makes int.Parse throw before the boot.
            if (!string.IsNullOrEmpty(platform)) Scenes.platformIndex = int.Parse(platform, CultureInfo.InvariantCulture);
            // Only the exact text "1" attaches the headset, so "true" or "01" leave it detached.
            Scenes.xrHeadset = Environment.GetEnvironmentVariable("RCAC_XR") == "1";
            // Both start-up settings are stored before the boot because the boot scene's setup
            // reads platformIndex and xrHeadset.
            Engine.Boot();
            string line;
            // The quit flag is checked before the next line is read, so lines after a "quit"
            // command are not run. End of input also ends the loop.
            while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
                Run(line);
            // The player writes PlayerPrefs to disk when the application quits.
            PlayerPrefs.Save();
            return 0;
        }

        public static void Run(string line)
        {
            // Empty entries are dropped, so "  key   Space " gives the two words "key" and
            // "Space".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // arg is the second word, or empty for a one-word command. "click" and "where" rebuild
            // their argument from every word after the first.
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "frames": Engine.RunFrames(int.Parse(arg, CultureInfo.InvariantCulture)); break;
                // The key stays down for exactly one frame, so a GetKeyDown check sees it in that
                // frame. "hold" keeps it down across later "frames" commands until "release".
                case "key": Input.Press(arg); Engine.RunFrame(); Input.Release(arg); break;
                case "hold": Input.Press(arg); break;
                case "release": Input.Release(arg); break;
                // This takes a third word: "axis Horizontal -0.5" sets Horizontal to -0.5. The
                // invariant culture reads a dot as the decimal point whatever the machine's
                // locale.
                case "axis": Input.SetAxis(arg, float.Parse(words[2], CultureInfo.InvariantCulture)); break;
                // Names with spaces survive the split: "click Start Game" clicks "Start Game", but
                // runs of spaces inside a name collapse to one.
                case "click": Click(string.Join(" ", words, 1, words.Length - 1)); break;
                case "screen": Screen(); break;
                case "where": Where(string.Join(" ", words, 1, words.Length - 1)); break;
                case "quit": Engine.quitRequested = true; break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }

        private static void Click(string name)
        {
            // FindObjectsOfType skips inactive objects, and isActiveAndEnabled also skips disabled
            // Button components. The first match is clicked at once, without running a frame.
            foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
                if (b.gameObject.name == name && b.isActiveAndEnabled) { b.onClick.Invoke(); return; }
            Console.WriteLine("no active button " + name);
        }

        // Nothing is drawn: where a thing is, which way it points and, for a body, how fast it goes.
        private static void Where(string name)
        {
            // Array.Find gives the first object with that name, or null when no active object has
            // it.
            Transform found = Array.Find(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == name);
            if (found == null) { Console.WriteLine("no active object " + name); return; }
            GameObject go = found.gameObject;
            // Position prints to one decimal and rotation in whole degrees (0 to 360). The speed
            // is added only for a Rigidbody, for example "Plane: position (0.0, 12.3, 4.5)
            // rotation (0, 90, 0) speed 27.4".
            Vector3 p = go.transform.position, r = go.transform.eulerAngles;
            Rigidbody body = go.GetComponent<Rigidbody>();
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: position ({1:F1}, {2:F1}, {3:F1}) rotation ({4:F0}, {5:F0}, {6:F0}){7}",
                name, p.x, p.y, p.z, r.x, r.y, r.z, body == null ? "" : string.Format(CultureInfo.InvariantCulture, " speed {0:F1}", body.velocity.magnitude)));
        }

        private static void Screen()
        {
            // Only legacy Text and TextMeshPro labels are printed, as "name: text", in the order
            // FindObjectsOfType returns them. Other graphics such as images are skipped.
            foreach (MaskableGraphic g in UnityEngine.Object.FindObjectsOfType<MaskableGraphic>())
            {
                if (!g.isActiveAndEnabled) continue;
                if (g is Text t) Console.WriteLine(g.gameObject.name + ": " + t.text);
                else if (g is TMP_Text tmp) Console.WriteLine(g.gameObject.name + ": " + tmp.text);
            }
        }
    }
}
