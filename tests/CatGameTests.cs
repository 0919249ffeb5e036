/*
 * Drives the cat game through its scenes with scripted host lines and checks the scene dumps and
 * activity calls. The scenes covered are the download into the loading scene and on to show and
 * Demo01, the show scene's restart, tips, quitting and screen fit, and the cat's animations and
 * focus requests in Demo01. Main runs start-up and skips detection with QRScan before each script.
 * A fresh empty temp folder given as the asset folder makes the download fail, which shows the
 * fallback scenes. Tests that must look at the world mid-run start a Player directly and feed it
 * one line at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerRun;

public class CatGameTests
{
    /// <summary>
    /// Start-up waits briefly, QRScan skips face detection, and the 4-second wait lets the app
    /// reach Main.
    /// </summary>
    const string Main = "wait 0.1\nsend Init QRScan\nwait 4\n";

    /// <summary>
    /// Takes the one dump line naming LoadingBar (Single throws if there are none or several) and
    /// parses the number after slider= with the invariant culture, so a dot decimal reads the same
    /// under any locale.
    /// </summary>
    static float Slider(string dump) =>
        float.Parse(dump.Split('\n').Single(l => l.Contains("LoadingBar")).Split("slider=")[1], System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void GoCatARDownloadsShowThenDemo01AndAFailedDownloadOpensMain()
    {
        // With the empty temp folder as asset folder the download fails: 0.1 s after GoCatAR the
        // load scene shows, and 5 s later Main has opened instead.
        string failed = Run(Main + "send Manager GoCatAR\nwait 0.1\ndump\nwait 5\ndump", Directory.CreateTempSubdirectory().FullName);
        Assert.StartsWith("scene load", Dumps(failed)[0]);
        Assert.StartsWith("scene Main", Dumps(failed)[1]);

        var output = new StringWriter();
        using (Player player = Player.Start(output))
        {
            // Execute does not swap FACE for the face file as Run does, so the replacement is made
            // here line by line.
            foreach (string line in (Main + "face FACE\nwait 0.2").Split('\n')) player.Execute(line.Replace("FACE", FaceFile));
            Tracker tracker = GameObject.Find("Tracker").GetComponent<Tracker>();
            player.Execute("send Manager GoCatAR");
            // Checked straight after GoCatAR, before any wait: leaving for the cat scene stops the
            // tracker's camera texture at once.
            Assert.False(tracker.camTex.isPlaying);
            // Dumps come at 3, 6 and 10 s after GoCatAR, then 12 s after loadScene.
            foreach (string line in "wait 3\ndump\nwait 3\ndump\nwait 4\ndump\nsend Show loadScene\nwait 12\ndump".Split('\n')) player.Execute(line);
        }
        string[] dumps = Dumps(output.ToString());
        Assert.StartsWith("scene load", dumps[0]);
        // At 3 s the bar is partway, neither near empty nor near full, and by 6 s it has grown.
        Assert.InRange(Slider(dumps[0]), 0.05f, 0.95f);
        Assert.True(Slider(dumps[1]) > Slider(dumps[0]));
        // By 10 s the show scene is open, and loadScene then leads on to Demo01.
        Assert.StartsWith("scene show", dumps[2]);
        Assert.StartsWith("scene Demo01", dumps[3]);
    }

    [Fact]
    public void ShowSceneRestartsShowsTipsQuitsOnTwoQuickEscapesAndFitsTheScreen()
    {
        var output = new StringWriter();
        using (Player player = Player.Start(output))
        {
            // The two Escapes are 2 s apart, too far to count as a double press, so the app keeps
            // running.
            foreach (string line in "load show\nsend Show ReStartAni\nsend Show ShowTips\nwait 0.1\ndump\nkey Escape\nwait 2\nkey Escape\nwait 0.1".Split('\n')) player.Execute(line);
            Assert.False(Host.Quitting);
            // Screen.height is a shared static that the scene reads; a 1350-pixel height must give
            // a field of view of 42.19, compared to two decimals.
            Screen.height = 1350;
            player.Execute("wait 0.1");
            Assert.Equal(42.19f, GameObject.Find("Camera").GetComponent<Camera>().fieldOfView, 2);
            // The world is shared by all tests, so the 1920 height is put back before going on.
            Screen.height = 1920;
            // Two Escapes with no wait between them quit.
            foreach (string line in "wait 0.1\nkey Escape\nkey Escape".Split('\n')) player.Execute(line);
            Assert.True(Host.Quitting);
        }
        string dump = Dumps(output.ToString())[0];
        Assert.Contains("Show audio show", dump);
        Assert.Contains("Label label \"\" animator [next] Base Layer.next", dump);
        Assert.Contains("Cat animator [Restart]", dump);
        Assert.Contains("Tips", dump);
        Assert.Contains("player: quit", output.ToString());

        // loadScene from the show scene goes to the load scene.
        Assert.StartsWith("scene load", Dumps(Run("load show\nsend Show loadScene\nwait 0.1\ndump"))[0]);
    }

    /// <summary>
    /// Each idle animation has a trigger, state and sound of the same name, and after 5 s the cat
    /// plays exactly one of them.
    /// </summary>
    static readonly string[] idle = { "gongfu", "zhanli", "chongzi", "dancer", "haqie", "jiaohuaquanquan" };

    [Fact]
    public void CatPlaysIdleButtonAndTouchAnimationsWhileTheTargetIsSeen()
    {
        // Dumps in order: before the target, once seen, after 5 s, after clicking xingzou, after
        // it ends, after a touch at y 1300, after one at y 620, after the target is lost, and
        // after ShowAllButtons.
        string output = Run("load Demo01\nwait 0.2\ndump\ntarget on\nwait 0.2\ndump\nwait 5\ndump\nclick xingzou\nwait 0.1\ndump\n" +
                            "send Cat AnimationIsOver\nwait 0.2\ndump\ntouch 540 1300\nwait 0.1\ndump\nsend Cat AnimationIsOver\ntouch 540 620\nwait 0.1\ndump\n" +
                            "target off\nwait 0.2\ndump\nsend Cat ShowAllButtons\nwait 0.2\ndump");
        string[] dumps = Dumps(output);

        Assert.DoesNotContain("Container", dumps[0]);
        Assert.Contains("    Container\n      xingzou", dumps[1]);
        string cat = dumps[2].Split('\n').Single(l => l.StartsWith("    Cat "));
        string animation = idle.Single(a => cat.Contains("animator [" + a + "] Base Layer." + a + " audio " + a));
        Assert.Contains("      " + animation + "\n", dumps[2]);
        Assert.Contains("animator [xingzou] Base Layer.xingzou audio xingzou", dumps[3]);
        Assert.DoesNotContain("Container", dumps[3]);
        // AnimationIsOver returns the animator to its empty New State, stops the sound and brings
        // the buttons back.
        Assert.Contains("animator [] Base Layer.New State audio stopped", dumps[4]);
        Assert.Contains("Container", dumps[4]);
        // A touch at y 1300 plays motou and one at y 620 plays moduzi.
        Assert.Contains("animator [motou] Base Layer.motou audio motou", dumps[5]);
        Assert.Contains("animator [moduzi] Base Layer.moduzi audio moduzi", dumps[6]);
        // Losing the target hides the buttons and stops the sound, and ShowAllButtons brings them
        // back.
        Assert.DoesNotContain("Container", dumps[7]);
        Assert.Contains("audio stopped", dumps[7]);
        Assert.Contains("Container", dumps[8]);
    }

    [Fact]
    public void CatSceneFocusesEveryFiveSecondsAndLeavesForMainOrShow()
    {
        string output = Run("load Demo01\nwait 10.2\nclick LoadTry\nwait 4\ndump");

        // Three continuous-focus requests in the whole run fit one every 5 s over the 10.2 s wait;
        // LoadTry then ends in Main, with GoMainScene() as the last activity call.
        Assert.Equal(3, Count(output, "vuforia: focus FOCUS_MODE_CONTINUOUSAUTO"));
        Assert.StartsWith("scene Main", Dumps(output)[0]);
        Assert.Equal("GoMainScene()", Activity(output).Last());

        // With the empty asset folder LoadScene fails and the app stays in Demo01; with the usual
        // assets it opens the show scene.
        string failed = Run("load Demo01\nwait 0.1\nclick LoadScene\nwait 0.1\ndump", Directory.CreateTempSubdirectory().FullName);
        Assert.StartsWith("scene Demo01", Dumps(failed)[0]);
        Assert.StartsWith("scene show", Dumps(Run("load Demo01\nwait 0.1\nclick LoadScene\nwait 0.1\ndump"))[0]);
    }
}
