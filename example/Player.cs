// The player: plays the Unity player's part. It starts the web stand-in, packs the app package, registers the
// scenes, runs scene 0, and turns each line of input into a host event (see README).
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Owns the WebStandIn server and a temporary work folder for one run. Dispose stops the server and
/// deletes the folder.
/// </summary>
public sealed class Player : IDisposable
{
    /// <summary>
    /// Native tracker plugin calls. Both run at start and in Dispose, so no face is set and the
    /// tracker is stopped at each end of a run. When _setFace returns 0, the face command reports
    /// "no face file".
    /// </summary>
    [DllImport("PanxTrackerUnityPlugin")]
    static extern int _setFace(string path);
    [DllImport("PanxTrackerUnityPlugin")]
    static extern void _stopTracker();

    readonly WebStandIn server;
    readonly string work;

    Player(TextWriter output, string assets)
    {
        // The invariant culture makes numbers print and parse with a dot, so the output and the
        // wait and touch arguments read the same on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset();
        // Synchronized because the WebStandIn server also writes to Host.Out from its request
        // handling.
        Host.Out = TextWriter.Synchronized(output);
        _setFace(null);
        _stopTracker();

        string home = AppContext.BaseDirectory;
        work = Directory.CreateTempSubdirectory("player-").FullName;
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(work, "data")).FullName;
        Application.dataPath = Path.Combine(work, "app.apk");
        // Builds app.apk like an Android package. Every file under StreamingAssets goes in as an
        // entry under assets/, which is the prefix JarUnzipper extracts.
        using (ZipArchive apk = ZipFile.Open(Application.dataPath, ZipArchiveMode.Create))
            foreach (string file in Directory.GetFiles(Path.Combine(home, "StreamingAssets"), "*", SearchOption.AllDirectories))
                apk.CreateEntryFromFile(file, "assets/" + Path.GetRelativePath(Path.Combine(home, "StreamingAssets"), file));

        string www = Path.Combine(work, "www");
        Copy(assets ?? Path.Combine(home, "assets"), www);
        string bundles = Path.Combine(www, "LoadAssetBundle");
        // Each subfolder of LoadAssetBundle is also zipped next to itself. For example,
        // LoadAssetBundle/g1 becomes LoadAssetBundle/g1.assetbundle, so WebStandIn can serve it as
        // a single file.
        if (Directory.Exists(bundles))
            foreach (string frame in Directory.GetDirectories(bundles))
                ZipFile.CreateFromDirectory(frame, frame + ".assetbundle");

        server = WebStandIn.Start(www, line => Host.Out.WriteLine(line));
        Host.HttpProxy = server.Url;

        Scenes.Register();
        Host.LoadScene("Init");
    }

    /// <summary>Starts the player on the given asset host folder (by default example/assets).</summary>
    public static Player Start(TextWriter output, string assets = null) => new Player(output, assets);

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        if (!Directory.Exists(from)) return;
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, Path.Combine(to, Path.GetRelativePath(from, file)));
    }

    /// <summary>
    /// Host.Quitting is checked before each read, so nothing more is read once a command quits the
    /// app.
    /// </summary>
    public void Run(TextReader input)
    {
        string line;
        while (!Host.Quitting && (line = input.ReadLine()) != null) Execute(line);
    }

    /// <summary>Carries out one host event; see the README for the commands.</summary>
    public void Execute(string line)
    {
        // The line splits into at most three parts: the command, the first argument, and the rest
        // with its spaces. For example, "touch 10 20 5 0" gives touch, 10 and "20 5 0".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#") || Host.Quitting) return;
        string arg = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : null;
        switch (words[0])
        {
            case "send":
                // send splits again into four parts so the message argument keeps its spaces.
                // "send Cat Play a b" calls Play on Cat with "a b"; with no argument, the method
                // gets an empty string.
                string[] message = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
                GameObject target = GameObject.Find(message[1]);
                if (target == null) Host.Out.WriteLine("player: no object " + message[1]);
                else target.SendMessage(message[2], message.Length > 3 ? message[3] : string.Empty);
                break;
            case "click":
                GameObject button = GameObject.Find(arg);
                // A missing object, listener or handler makes the click do nothing, but a frame
                // still runs.
                button?.GetComponent<UIEventListener>()?.onClick?.Invoke(button);
                Host.Frame();
                break;
            case "wait":
                Host.RunFor(Number(arg));
                break;
            case "touch":
                // Two numbers give a tap: Began, then Ended at one point. Four numbers add a move:
                // "touch 100 200 30 -10" sends Moved with delta (30, -10) and ends at (130, 190).
                // Each phase gets its own frame.
                float[] t = (arg + " " + rest).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
                var at = new Vector2(t[0], t[1]);
                Touch(TouchPhase.Began, at, Vector2.zero);
                if (t.Length == 4)
                {
                    var delta = new Vector2(t[2], t[3]);
                    at += delta;
                    Touch(TouchPhase.Moved, at, delta);
                }
                Touch(TouchPhase.Ended, at, Vector2.zero);
                break;
            case "tap2":
                Input.SetFrame(null, null, new Event { type = EventType.MouseDown, clickCount = 2, mousePosition = new Vector2(Number(arg), Number(rest)) });
                Host.Frame();
                break;
            case "key":
                // Key names are matched ignoring case. The key is held for one frame and sent as a
                // keyDown event.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                Input.SetFrame(new[] { key }, null, new Event { type = EventType.keyDown, keyCode = key });
                Host.Frame();
                break;
            case "face":
                if (_setFace(arg == "off" ? null : Path.GetFullPath(arg)) == 0) Host.Out.WriteLine("player: no face file " + arg);
                break;
            case "target":
                var handler = GameObject.Find("UserDefinedTarget")?.GetComponent<UserDefinedTargetEventHandler>();
                // Any argument but "on" turns the renderers off. With no handler in the scene,
                // nothing changes.
                foreach (Renderer r in handler?.ren ?? new System.Collections.Generic.List<Renderer>()) r.enabled = arg == "on";
                break;
            case "net":
                Application.internetReachability = arg == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "pause":
                Host.Broadcast("OnApplicationPause", arg == "on");
                break;
            case "load":
                Application.LoadLevel(arg);
                Host.Frame();
                break;
            case "dump":
                Dump.Scene(Host.Out);
                break;
            default:
                Host.Out.WriteLine("player: unknown command " + words[0]);
                break;
        }
        // Reported once, because the checks in Run and at the top of Execute drop all later lines.
        if (Host.Quitting) Host.Out.WriteLine("player: quit");
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
    {
        Input.SetFrame(null, new[] { new Touch { phase = phase, position = position, deltaPosition = delta } }, null);
        Host.Frame();
    }

    /// <summary>
    /// An IOException while deleting the work folder is ignored, leaving the folder behind rather
    /// than failing the dispose.
    /// </summary>
    public void Dispose()
    {
        server.Dispose();
        _setFace(null);
        _stopTracker();
        try { Directory.Delete(work, true); } catch (IOException) { }
    }
}
