using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the example, the program that hosts the scripts, in a folder of its own (its PlayerPrefs.txt
/// is the saved game), and plays it by typed lines as a player would. Each game is a fresh process, so
/// the scripts' static fields start fresh.
/// </summary>
public sealed class Game : IDisposable
{
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    readonly int seed;
    Process process;

    public readonly string Folder;
    public readonly StringBuilder Log = new StringBuilder();
    public int Passes;
    public int Deaths;

    /// <summary>prefs are lines of the saved file, "type key value", written before the game starts.</summary>
    public Game(int seed, params string[] prefs)
    {
        this.seed = seed;
        Folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        if (prefs.Length > 0)
            File.WriteAllLines(Path.Combine(Folder, "PlayerPrefs.txt"), prefs);
        Start();
    }

    void Start()
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + seed);
        info.WorkingDirectory = Folder;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.UseShellExecute = false;
        process = Process.Start(info);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
        process.BeginOutputReadLine();
    }

    /// <summary>Quits and starts the game again on the same saved file.</summary>
    public string Restart()
    {
        Do("quit", false);
        process.WaitForExit();
        Start();
        return Screen();
    }

    /// <summary>Types the line, then "screen"; returns all that both printed.</summary>
    public string Do(string line, bool thenScreen = true)
    {
        process.StandardInput.WriteLine(line);
        if (!thenScreen)
            return "";
        process.StandardInput.WriteLine("screen");
        StringBuilder output = new StringBuilder();
        string l;
        do
        {
            if (!lines.TryTake(out l, TimeSpan.FromSeconds(60)))
                throw new TimeoutException("no answer to '" + line + "':\n" + output);
            output.AppendLine(l);
        } while (!l.StartsWith("  colours:"));
        Log.Append(output);
        Passes += Count(output.ToString(), "sound: Break_Break");
        Deaths += Count(output.ToString(), "sound: Dead");
        if (output.ToString().Contains("exception: "))
            throw new InvalidOperationException("a script threw:\n" + output);
        return output.ToString();
    }

    public string Screen() { return Do("wait 0"); }

    public string SavedFile() { return File.ReadAllText(Path.Combine(Folder, "PlayerPrefs.txt")); }

    /// <summary>The score on the screen, or the best score while the menu shows it.</summary>
    public static int Score(string screen) { return int.Parse(Regex.Match(screen, @"GameUI label ScoreLabel: (?:Best : )?(\d+)").Groups[1].Value); }

    public static string UnderBall(string screen) { return Regex.Match(screen, @"platform under ball: (\w+)").Groups[1].Value; }

    public static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    /// <summary>
    /// Turns the tower so the nearest run of the first of the kinds the platform has comes under the
    /// ball (the middle of a run), or waits while that kind is under it already.
    /// </summary>
    public string Steer(params string[] kinds)
    {
        string screen = Screen();
        foreach (string kind in kinds)
        {
            if (UnderBall(screen) == kind)
                return Do("wait 0.05");
            Match best = null;
            foreach (Match m in Regex.Matches(screen, @" " + kind + @" -?\d+\.\.-?\d+ \(drag (-?\d+)\)"))
                if (best == null || Math.Abs(Drag(m)) < Math.Abs(Drag(best)))
                    best = m;
            if (best != null)
                return Do("drag " + Drag(best));
        }
        return Do("wait 0.05");
    }

    static int Drag(Match m) { return int.Parse(m.Groups[1].Value); }

    /// <summary>Steers through gaps until the ball has passed that many more platforms (or the game stops).</summary>
    public string Pass(int count)
    {
        int goal = Passes + count;
        string screen = "";
        for (int i = 0; i < 400 && Passes < goal; i++)
        {
            screen = Steer("gap");
            if (screen.Contains("  DeadUI") || screen.Contains("  SuccessUI"))
                break;
        }
        return screen;
    }

    /// <summary>Steers the ball down to a fail key and waits for the dead window's buttons.</summary>
    public string Fail()
    {
        int goal = Deaths + 1;
        for (int i = 0; i < 400 && Deaths < goal; i++)
            Steer("fail", "gap");
        return Do("wait 2.6");
    }

    public void Dispose()
    {
        try
        {
            if (!process.HasExited)
                process.Kill();
            Directory.Delete(Folder, true);
        }
        catch (Exception)
        {
        }
    }
}
