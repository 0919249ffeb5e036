/*
 * Runs start-up through scripted host lines and checks several stages: the Init scene's analysis
 * animation, the network check and retry, and the face detection chain of activity calls with the
 * head image it writes. It also covers recommended sizes, photos, the tracker's display of the
 * glasses and key handling. Each test reads the activity calls in order or the scene dumps taken
 * at its waits. Net, face, pause and key lines change the host's state between them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerRun;

public class StartUpTests
{
    [Fact]
    public void StartUpAnimatesTheAnalysisThenOpensMain()
    {
        // Dumps at 0.3, 2 and 4 s show the analysis screen, its later sprite and then Main.
        string output = Run("wait 0.3\ndump\nwait 1.7\ndump\nwait 2\ndump");
        string[] dumps = Dumps(output);

        // isScanQR() is the first call the activity gets.
        Assert.Equal("isScanQR()", Activity(output)[0]);
        Assert.StartsWith("scene Init", dumps[0]);
        Assert.Contains("CatBody sprite body0", dumps[0]);
        Assert.Contains("Dot1", dumps[0]);
        Assert.Contains("PointContainer alpha=1", dumps[0]);
        // The eyes fade in by one step a frame, however many lines there are.
        Assert.Contains("EyeContainer alpha=0.36", dumps[0]);
        Assert.Contains("G_Sprite01", dumps[1]);
        Assert.StartsWith("scene Main", dumps[2]);
    }

    [Fact]
    public void WithoutNetworkNotNetShowsUntilReTryFindsOne()
    {
        // Offline, Init shows NotNet after 8 s and ReTry keeps it in Init; once the network is
        // back, ReTry opens Main within 0.2 s.
        string output = Run("net off\nwait 8\ndump\nsend Init ReTry\nwait 0.2\ndump\nnet on\nsend Init ReTry\nwait 0.2\ndump");
        string[] dumps = Dumps(output);

        Assert.StartsWith("scene Init", dumps[0]);
        Assert.Contains("NotNet", dumps[0]);
        Assert.StartsWith("scene Init", dumps[1]);
        Assert.StartsWith("scene Main", dumps[2]);
    }

    [Fact]
    public void QRScanSkipsFaceDetection()
    {
        // A face is presented before QRScan, yet neither the detection introduction nor the face
        // info is reported, only the try UI.
        string[] calls = Activity(Run("face FACE\nwait 0.1\nsend Init QRScan\nwait 12"));

        Assert.Contains("showTryUI()", calls);
        Assert.DoesNotContain("ShowDetectionIntroduce()", calls);
        Assert.DoesNotContain("DealFaceInfo()", calls);
    }

    [Fact]
    public void FaceDetectionSendsTheFaceAndAJpegHeadImage()
    {
        string[] calls = Activity(Run("face FACE\nwait 10"));

        // showTryUI() and RecommendSize calls are dropped, so the detection chain can be compared
        // in exact order however they interleave.
        string[] chain = calls.Where(c => c != "showTryUI()" && !c.StartsWith("RecommendSize")).ToArray();
        string path = "/mnt/sdcard/telsatix/ralvotec_snap2015_HeadImage.png";
        Assert.Equal(new[] { "isScanQR()", "ShowDetectionIntroduce()", "DetectionFace()", "DealFaceInfo()", "UserFace(" + path + ")" }, chain);
        byte[] jpeg = File.ReadAllBytes(path);
        // The image saved under a .png name still starts with the JPEG start marker FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
    }

    [Fact]
    public void DetectionWaitsForAFaceReportsALostNetworkOnceAndRunsAgainOnReset()
    {
        // The network is off for 1 s after detection begins, and the face comes only once it is
        // back; StartTracker then ResetFaceDetect runs detection a second time.
        string output = Run("wait 10\nnet off\nwait 1\nnet on\nface FACE\nwait 0.2\nsend Manager StartTracker\nsend Manager ResetFaceDetect\nwait 0.5");
        string[] calls = Activity(output);

        // NotNet is reported once, though the network stayed off for a whole second, and before
        // the first face info.
        Assert.Equal(1, calls.Count(c => c == "DealLoadEvent(NotNet)"));
        Assert.Equal(2, calls.Count(c => c == "DealFaceInfo()"));
        Assert.True(System.Array.IndexOf(calls, "DealLoadEvent(NotNet)") < System.Array.IndexOf(calls, "DealFaceInfo()"));
    }

    [Fact]
    public void RecommendedSizeComesFromTheFacePointsOncePerTrackingSession()
    {
        // Showing, losing and showing the face again makes two tracking sessions, each reporting
        // its size once over many frames.
        string output = Run("face FACE\nwait 4\nface off\nwait 0.5\nface FACE\nwait 0.5");

        float[] points = { -0.031f, 0.012f, 0f, 0.031f, 0.012f, 0f, -0.045f, 0.012f, -0.005f, 0.045f, 0.012f, -0.005f, 0.070f, -0.005f, -0.030f };
        // The expected sizes come from Get_Glasses_Parems.Glasses_params itself on these fifteen
        // values, so the test pins which points reach it and how often, not the sizes.
        int[] sizes = Get_Glasses_Parems.Glasses_params(points);
        Assert.Equal(2, Activity(output).Count(c => c == "RecommendSize(" + string.Join(", ", sizes) + ")"));
        Assert.Equal(2, Activity(output).Count(c => c.StartsWith("RecommendSize")));
    }

    [Fact]
    public void PhotosAreJpegsWithTheLogoShownForTheShot()
    {
        // Dumps 0.1 s and 0.6 s after GoTryCapture show the logo while the shot is taken and gone
        // afterwards.
        string output = Run("wait 0.1\nsend Init QRScan\nwait 4\nsend Manager GoTryCapture\nwait 0.1\ndump\nwait 0.5\ndump\nsend Manager GoContrastCapture\nwait 0.5");
        string[] dumps = Dumps(output);
        string[] calls = Activity(output);

        Assert.Contains("Container_Logo", dumps[0]);
        Assert.DoesNotContain("Container_Logo", dumps[1]);
        // Splitting at both parentheses leaves the path as the second piece.
        string tryPath = calls.Single(c => c.StartsWith("TryCapture(")).Split('(', ')')[1];
        string contrastPath = calls.Single(c => c.StartsWith("ContrastCapture(")).Split('(', ')')[1];
        Assert.StartsWith("/mnt/sdcard/telsatix/ralvotec_snap", tryPath);
        Assert.StartsWith("/mnt/sdcard/telsatix/ralvotec_snap", contrastPath);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(contrastPath).Take(2));
        // After the contrast capture the ContrastNum container is active.
        Assert.True(GlassesListManager._instance.ContrastNum_Container.activeSelf);
    }

    [Fact]
    public void TrackerShowsTheGlassesOnTheFaceOnlyWhileTracking()
    {
        // Dumps in order: tracking, stopped, restarted, paused, resumed and face lost, so the
        // glasses and GL line show only in 0, 2 and 4.
        string output = Run("wait 0.1\nsend Init QRScan\nwait 4\nface FACE\nwait 0.2\ndump\nsend Manager StopTracker\nwait 0.2\ndump\n" +
                            "send Manager StartTracker\nwait 0.2\ndump\npause on\nwait 0.2\ndump\npause off\nwait 0.2\ndump\nface off\nwait 0.2\ndump");
        string[] dumps = Dumps(output);

        Assert.Contains("Glasses pos=(0.01, -0.02, 0.45) rot=(5, 10, 2)", dumps[0]);
        // The expected fov is 2·atan((288/352)/2.5) in degrees, 114.59156 being 360/π: 0.8182/2.5
        // = 0.3273, atan gives 0.3163 rad, so about 36.24, rounded to two decimals to match the
        // dump.
        Assert.Contains("Main Camera camera rect=(0, 0, 1, 1) fov=" + System.Math.Round(114.59156f * Mathf.Atan(288f / 352f / 2.5f), 2), dumps[0]);
        Assert.Contains("Video pos=(22.727, -31.818, 100) scale=(-145.455, 145.455, 1)", dumps[0]);
        // The GL line is drawn on MainCamera01 only, not on the Main Camera.
        Assert.Contains("GL line (0, 0, 0)-(1, 1, 0) ortho RGBA(0, 0, 1, 1) on MainCamera01", dumps[0]);
        Assert.DoesNotContain("on Main Camera", dumps[0]);
        foreach (int hidden in new[] { 1, 3, 5 })
        {
            Assert.DoesNotContain("Glasses", dumps[hidden]);
            Assert.DoesNotContain("GL line", dumps[hidden]);
        }
        Assert.Contains("Glasses pos=", dumps[2]);
        Assert.Contains("Glasses pos=", dumps[4]);
    }

    [Fact]
    public void KeysReachTheActivity()
    {
        // Four keys give three calls, so codes 10 and 13 yield only one EnterEvent() between them;
        // Skip(2) drops the first two calls, made before the keys.
        string[] calls = Activity(Run("wait 0.1\nsend Init QRScan\nwait 4\nkey Escape\nkey Backspace\nkey 10\nkey 13"));

        Assert.Equal(new[] { "ClickEscape()", "BackspceEvent()", "EnterEvent()" }, calls.Skip(2));
    }
}
