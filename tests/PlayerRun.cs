using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the player in this process on a few lines of host events and returns what it printed. The
/// engine stand-in's world stays as the run left it, so a test may look at it afterwards.
/// </summary>
static class PlayerRun
{
    public static string FaceFile => Path.Combine(AppContext.BaseDirectory, "face.txt");

    /// <summary>A culture stands for the device's locale during the run.</summary>
    public static string Run(string input, string assets = null, CultureInfo culture = null)
    {
        var output = new StringWriter();
        using (Player player = Player.Start(output, assets))
        {
            CultureInfo.CurrentCulture = culture ?? CultureInfo.CurrentCulture;
            player.Run(new StringReader(input.Replace("FACE", FaceFile)));
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
        return output.ToString();
    }

    /// <summary>The activity calls, in order.</summary>
    public static string[] Activity(string output) =>
        output.Split('\n').Where(l => l.StartsWith("activity: ")).Select(l => l.Substring(10).Trim()).ToArray();

    public static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

    /// <summary>The dumps' texts, in order; each starts with its "scene NAME" line.</summary>
    public static string[] Dumps(string output) =>
        output.Split("scene ").Skip(1).Select(d => "scene " + string.Join("\n", d.Split('\n').TakeWhile((l, i) => i == 0 || l.StartsWith("  ")))).ToArray();
}
