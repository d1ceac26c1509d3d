/*
 * Runs the game from the command line. Main reads options, sets Engine's platform and data folder,
 * registers the scenes, loads scene 0 and runs ten frames. It then reads commands line by line
 * until quit, end of input or a quit request from Engine. Run turns each command into one Engine
 * call; most commands then advance one frame, while frames and show return without that extra
 * frame. A rejected command prints the usage text, and Main ends by printing how many exceptions
 * Engine counted.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The Unity player's part: loads the game's scenes, runs frames and feeds input typed on standard input.
static class Program
{
    const string USAGE = "commands: frames N | click NAME [INDEX] | slide NAME VALUE | touch X Y | release | back | gui LABEL | show | quit";

    public static int Main(string[] _args)
    {
        // Defaults are no debug, no test, a data folder named data, and the WindowsPlayer
        // platform.
        bool debug = false;
        bool test = false;
        string data = "data";
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        for (int i = 0; i < _args.Length; i++)
        {
            switch (_args[i])
            {
                case "--platform":
                    // The flag always consumes the next argument. Any value other than Android, in
                    // any letter case, leaves WindowsPlayer in place; --platform ios is one
                    // example.
                    if (++i < _args.Length && _args[i].Equals("Android", StringComparison.OrdinalIgnoreCase))
                    {
                        Engine.Platform = RuntimePlatform.Android;
                    }
                    break;
                case "--debug":
                    debug = true;
                    break;
                case "--test":
                    test = true;
                    break;
                case "--data":
                    // A trailing --data with no value keeps the default folder.
                    if (++i < _args.Length)
                    {
                        data = _args[i];
                    }
                    break;
                default:
                    // Any other argument ends the program with exit code 1 before anything is
                    // loaded.
                    Console.WriteLine("usage: Example [--platform Android] [--debug] [--data DIR] [--test]");
                    return 1;
            }
        }

        // The folder is made absolute against the current directory and created if it is missing.
        Engine.DataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(Engine.DataPath);

        // Prefabs and scene builders have to be registered before LoadScene(0) builds Boot.
        Scenes.Register(debug, test);
        SceneManager.LoadScene(0);
        Engine.Frames(10);

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, so "  click   Play " gives the words click and Play.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // quit is handled here, so Run never receives it.
            if (words[0] == "quit")
            {
                break;
            }
            if (!Run(words))
            {
                Console.WriteLine(USAGE);
            }
        }

        Console.WriteLine("exceptions: " + Engine.ExceptionCount);
        return 0;
    }

    static bool Run(string[] _words)
    {
        // rest joins every word after the first: "gui Main Menu" gives the rest "Main Menu".
        string rest = _words.Length > 1 ? string.Join(" ", _words, 1, _words.Length - 1) : null;
        switch (_words[0])
        {
            case "frames":
                int count;
                // frames parses all of rest, so "frames 5 6" fails and prints the usage text. A
                // valid count returns at once, with no frame beyond the N asked for.
                if (rest == null || !int.TryParse(rest, out count))
                {
                    return false;
                }
                Engine.Frames(count);
                return true;
            case "click":
                if (rest == null)
                {
                    return false;
                }
                int index = 0;
                // An optional second number picks an index: "click Play 2" uses index 2, "click
                // Play x" is rejected, and any words after the index are ignored.
                if (_words.Length > 2 && !int.TryParse(_words[2], out index))
                {
                    return false;
                }
                if (!Engine.Click(_words[1], index))
                {
                    // A refused click is reported but still counts as a valid command, so a frame
                    // still runs and no usage text is printed.
                    Console.WriteLine("refused: " + _words[1]);
                }
                break;
            case "slide":
                float value;
                // Invariant culture makes "0.5" parse the same way whatever the machine's locale.
                if (_words.Length != 3 || !float.TryParse(_words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    return false;
                }
                if (!Engine.Slide(_words[1], value))
                {
                    Console.WriteLine("refused: " + _words[1]);
                }
                break;
            case "touch":
                float x, y;
                if (_words.Length != 3 || !float.TryParse(_words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(_words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    return false;
                }
                Engine.Touch(x, y);
                break;
            case "release":
                Engine.Release();
                break;
            case "back":
                Engine.Back();
                break;
            case "gui":
                if (rest == null)
                {
                    return false;
                }
                // gui passes all of rest, so labels containing spaces work.
                Engine.PressGui(rest);
                break;
            case "show":
                foreach (var text in Engine.VisibleTexts())
                {
                    Console.WriteLine(text.Key + ": " + text.Value);
                }
                // show only prints the visible texts and returns without running a frame.
                return true;
            default:
                return false;
        }
        // click, slide, touch, release, back and gui all end here, so each is followed by exactly
        // one frame.
        Engine.Frames(1);
        return true;
    }
}
