// The start: loads the start scene and reads commands from standard input, one a line, running
// frames between them (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // If --prefs is followed by a value, that value names the preferences file; if the
            // flag is missing or is the last argument, prefs.json in the working directory is
            // used, made absolute either way.
            int at = Array.IndexOf(args, "--prefs");
            PlayerPrefs.FilePath = Path.GetFullPath(at >= 0 && at + 1 < args.Length ? args[at + 1] : "prefs.json");
            Scenes.Register();
            Engine.LoadScene(Scenes.Start);
            // Runs the engine for 0.1, as the command wait 0.1 would, so the start scene has gone
            // through frames before the first command is read.
            Engine.Run(0.1f);
            string line;
            // Reads until standard input ends and skips lines of only spaces; each result is
            // written as it is, since results end in their own newline or are empty.
            while ((line = Console.ReadLine()) != null)
                if (line.Trim().Length > 0) Console.Out.Write(Run(line));
            return 0;
        }

        /// <summary>Carries out one command and gives what it prints.</summary>
        public static string Run(string line)
        {
            // Only spaces separate words, and a run of them counts as one; the line must hold a
            // non-space character, as Main ensures, or w is empty and w[0] throws.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "click" when w.Length >= 3:
                    // Words after the method are joined back with single spaces: click Shop
                    // SetActive true gives Click("Shop", "SetActive", "true"), and with only three
                    // words the argument is null.
                    return Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                case "drag" when w.Length == 5:
                    // The four numbers are x and y of the start, then x and y of the end, read
                    // with a dot as the decimal point; a word that is not a number throws.
                    float[] p = w.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return Drag(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                case "wait" when w.Length == 2:
                    Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                    return "";
                case "show":
                    return Show();
                default:
                    return "unknown command: " + line + "\n";
            }
        }

        // A button: SetActive switches a panel (inactive ones too), else a message to the active object.
        private static string Click(string name, string method, string arg)
        {
            // Only the exact word true activates; any other word, or none, deactivates.
            if (method == "SetActive")
            {
                GameObject any = Engine.FindAny(name);
                if (any == null) return "no object " + name + "\n";
                any.SetActive(arg == "true");
            }
            else
            {
                GameObject go = GameObject.Find(name);
                if (go == null) return "no active object " + name + "\n";
                go.SendMessage(method, Parse(arg));
            }
            Engine.Frame();
            return "";
        }

        /// <summary>
        /// Tries int, then float, then an x,y pair, and otherwise keeps the word: 3 gives int 3,
        /// 2.5 gives float 2.5, 1,2 gives Vector2(1, 2), and 1,2,3 stays a string.
        /// </summary>
        private static object Parse(string arg)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            if (arg == null) return null;
            if (int.TryParse(arg, NumberStyles.Integer, c, out int i)) return i;
            if (float.TryParse(arg, NumberStyles.Float, c, out float f)) return f;
            string[] xy = arg.Split(',');
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, c, out float x) && float.TryParse(xy[1], NumberStyles.Float, c, out float y))
                return new Vector2(x, y);
            return arg;
        }

        // A finger on the game surface, in screen pixels from the bottom left: down, drag in steps, up.
        private static string Drag(Vector2 from, Vector2 to)
        {
            // Takes the first MonoBehaviour in Engine.Objects order that handles drags; that
            // component must also handle pointer down and pointer up, or the casts below throw.
            MonoBehaviour surface = Engine.Objects.Select(o => o.GetComponent<IDragHandler>()).OfType<MonoBehaviour>().FirstOrDefault();
            if (surface == null) return "no game surface\n";
            PointerEventData e = new PointerEventData { pressPosition = from, position = from };
            ((IPointerDownHandler)surface).OnPointerDown(e);
            Engine.Frame();
            for (int i = 1; i <= 10; i++)
            {
                // From (0, 0) to (100, 50) the steps are (10, 5), (20, 10) and so on, and the
                // tenth lands exactly on the end, where the pointer is then lifted.
                e.position = from + (to - from) * (i / 10f);
                ((IDragHandler)surface).OnDrag(e);
                Engine.Frame();
            }
            ((IPointerUpHandler)surface).OnPointerUp(e);
            Engine.Frame();
            return "";
        }

        /// <summary>The screen as text: the scene, each active Text, and what stands on the board.</summary>
        public static string Show()
        {
            StringWriter o = new StringWriter();
            o.WriteLine("scene " + Engine.SceneName);
            foreach (GameObject go in Engine.Objects)
            {
                Text t = go.GetComponent<Text>();
                Vector2 at = go.transform.position;
                // A Text on a block, or under one like the block's number label, is skipped here,
                // so each block is listed once through its own line.
                if (t != null && go.transform.GetComponentInParent<Block>() == null) o.WriteLine(go.name + ": " + t.text);
                else if (go.GetComponent<Block>() is Block b) o.WriteLine("block " + b.num + " " + at);
                else if (go.GetComponent<StarBlock>() is StarBlock s) o.WriteLine("star wave " + s.CurrWave + " " + at);
                else if (go.GetComponent<AddBall>() != null) o.WriteLine("add-ball " + at);
                else if (go.GetComponent<AddGold>() != null) o.WriteLine("gold " + at);
            }
            return o.ToString();
        }
    }
}
