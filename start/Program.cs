// The console host: does the engine host's part (scene building, frames, input, what the screen shows).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Registers the scene builders and loads the scene named by the first argument, or Splash when
    /// there is none. It then runs one command per input line until the host asks to quit, input
    /// ends, or the trimmed line is exactly "quit". The exit code is always 0.
    /// </summary>
    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        EngineHost.LoadSceneNow(args.Length > 0 ? args[0] : "Splash");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Execute(line);
            if (output.Length > 0) Console.Write(output);
            if (line.Trim() == "quit") break;
        }
        return 0;
    }

    // Runs one typed command and returns what it prints.
    public static string Execute(string line)
    {
        // A null separator splits on any whitespace, so "press  0   A" gives three words. Word
        // counts are not checked, so too few words or a non-number throws from the indexing or the
        // parse.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "press":
                Rewired.ReInput.Press(int.Parse(words[1]), words[2]);
                // Only press steps a frame by itself; move sets both axes and returns without
                // stepping.
                EngineHost.Step();
                return "";
            case "move":
                Rewired.ReInput.SetAxis(int.Parse(words[1]), "Move Horizontal", ParseFloat(words[2]));
                Rewired.ReInput.SetAxis(int.Parse(words[1]), "Move Vertical", ParseFloat(words[3]));
                return "";
            case "wait":
                EngineHost.Run(ParseFloat(words[1]));
                return "";
            case "show":
                return Show();
            case "list":
                return List(words.Length > 1 ? words[1] : "");
            case "quit":
                return "";
            default:
                return "unknown command: " + words[0] + " (press P BUTTON, move P X Y, wait SECONDS, show, list [WORD], quit)\n";
        }
    }

    static float ParseFloat(string s)
    {
        // Invariant culture, so "0.5" reads as one half whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // The active scene's name and every active, enabled UI Text.
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.Append("scene: ").Append(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).Append('\n');
        foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                sb.Append(PathOf(go.transform)).Append(": ").Append(text.text.Replace("\n", " ")).Append('\n');
        }
        return sb.ToString();
    }

    public static string List(string word)
    {
        var sb = new StringBuilder();
        // An empty word matches every active object, because every string contains "". Objects
        // with a null name are skipped.
        foreach (GameObject go in EngineHost.Objects.Where(o => o.activeInHierarchy && o.name != null && o.name.Contains(word)))
        {
            Vector3 p = go.transform.position;
            // Prints only x and y, with at most two decimals: a position of (-150, 0.333) prints
            // as (-150, 0.33).
            sb.Append(PathOf(go.transform)).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y)).Append('\n');
        }
        return sb.ToString();
    }

    static string PathOf(Transform t)
    {
        // Recurses to the root and joins names with '/', giving the full path from the root down.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
