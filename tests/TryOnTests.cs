/*
 * Loads frames and materials into the try-on view and checks the scene dumps and activity calls.
 * It covers GetModel and GetMaterial on one frame, the split-screen contrast of two frames or two
 * materials with swipes and taps, GetStarData's stored user, and the database calls that reach the
 * server. Each script starts from Main with a face presented, so the glasses sit at the tracked
 * pose. Frames are named NAME+version, and several are joined the same way.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static PlayerRun;

public class TryOnTests
{
    // Main without the detection chain, a face presented so the glasses show.
    const string Main = "face FACE\nwait 0.1\nsend Init QRScan\nwait 4\n";

    static string Dump(string output) => Dumps(output).Last();

    [Fact]
    public void GetModelLoadsTheFrameInItsFirstMaterial()
    {
        // A device whose locale writes decimals with a comma.
        string output = Run(Main + "send Manager GetModel A1+1\nwait 0.3\ndump", culture: new CultureInfo("de-DE"));
        string dump = Dump(output);

        // One load reports DealLoadEvent(YES) and then DealLoadEvent(NO), in that order.
        Assert.Equal(new[] { "DealLoadEvent(YES)", "DealLoadEvent(NO)" }, Activity(output).Where(c => c.StartsWith("DealLoadEvent")));
        Assert.Contains("    Glasses01 ", dump);
        Assert.Contains("      A1(Clone) ", dump);
        // The clone's frame part takes the first material's colour and the A1_frame texture, while
        // the legs get their own shade and the mask the Occluder material, all at the tracked
        // pose.
        Assert.Contains("frame pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Sydania/Standard color=RGBA(0.1, 0.1, 0.1, 1) tex=A1_frame", dump);
        Assert.Contains("legs pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Sydania/Standard color=RGBA(0.2, 0.2, 0.2, 1)", dump);
        Assert.Contains("occluder_mask pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Occluder", dump);
    }

    [Fact]
    public void AnUnknownFrameIsNullAndANameWithoutVersionIsIgnored()
    {
        // Z9 is unknown and reports NULL after YES, while A1 without +version reports nothing and
        // is never cloned.
        string output = Run(Main + "send Manager GetModel Z9+1\nwait 0.3\nsend Manager GetModel A1\nwait 0.3\ndump");

        Assert.Equal(new[] { "DealLoadEvent(YES)", "DealLoadEvent(NULL)" }, Activity(output).Where(c => c.StartsWith("DealLoadEvent")));
        Assert.DoesNotContain("(Clone)", Dump(output));
    }

    [Fact]
    public void GetMaterialGivesTheFrameThatMaterial()
    {
        string dump = Dump(Run(Main + "send Manager GetModel A1+1\nwait 0.3\nsend Manager GetMaterial red\nwait 0.1\ndump"));

        // red colours both parts, the legs in a darker shade than the frame.
        Assert.Contains("frame pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Sydania/Standard color=RGBA(0.8, 0.1, 0.1, 1)", dump);
        Assert.Contains("legs pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Sydania/Standard color=RGBA(0.6, 0.1, 0.1, 1)", dump);
    }

    [Fact]
    public void FrameContrastSplitsSwipesAndPicksTheTappedHalf()
    {
        // Two frames are joined with +; one swipe lands in each half, then a double tap at y 1500
        // picks that half.
        string output = Run(Main + "send Manager GoContrastTry A1+1+B2+1\nwait 0.3\ndump\n" +
                            "touch 540 1500 30 0\ntouch 540 400 -30 0\nwait 0.1\ndump\ntap2 540 1500\nwait 0.1\ndump");
        string[] dumps = Dumps(output);

        // A1 goes on the upper half, MainCamera01, and B2 on the lower half; each label counts the
        // current material out of that frame's materials.
        Assert.Contains("MainCamera01 camera rect=(0, 0.5, 1, 0.5)", dumps[0]);
        Assert.Contains("MainCamera02 camera rect=(0, 0, 1, 0.5)", dumps[0]);
        Assert.Contains("A_Label label \"1/3\"", dumps[0]);
        Assert.Contains("B_Label label \"1/2\"", dumps[0]);
        Assert.Contains("color=RGBA(0.1, 0.1, 0.1, 1) tex=A1_frame", dumps[0]);
        Assert.Contains("color=RGBA(0.7, 0.7, 0.7, 1) tex=B2_frame", dumps[0]);

        // After one swipe each, B steps from 1/2 to 2/2, and A, swiped the other way, goes from
        // 1/3 back past the first to 3/3.
        Assert.Contains("A_Label label \"3/3\"", dumps[1]);
        Assert.Contains("B_Label label \"2/2\"", dumps[1]);
        Assert.Contains("color=RGBA(0.9, 0.7, 0.2, 1) tex=A1_frame", dumps[1]);
        Assert.Contains("color=RGBA(0.1, 0.2, 0.8, 1) tex=B2_frame", dumps[1]);

        // The tap at y 1500 picks B2 with its current material, blue, and the view returns to one
        // full camera with only B2 cloned.
        Assert.Contains("GCGoTryPage(B2+1, blue)", Activity(output));
        Assert.Contains("MainCamera01 camera rect=(0, 0, 1, 1)", dumps[2]);
        Assert.DoesNotContain("MainCamera02", dumps[2]);
        Assert.Contains("    Glasses01 pos=(0.01, -0.02, 0.45) rot=(5, 10, 2)\n      B2(Clone)", dumps[2]);
        Assert.DoesNotContain("A1(Clone)", dumps[2]);
    }

    [Fact]
    public void GlassesContrastLeavesTheSplitScreen()
    {
        // GlassesContrast restores the single camera and removes both clones and the contrast
        // background.
        string dump = Dump(Run(Main + "send Manager GoContrastTry A1+1+B2+1\nwait 0.3\nsend Manager GlassesContrast\nwait 0.1\ndump"));

        Assert.Contains("MainCamera01 camera rect=(0, 0, 1, 1)", dump);
        Assert.DoesNotContain("(Clone)", dump);
        Assert.DoesNotContain("ContrastBG_Container", dump);
    }

    [Fact]
    public void MaterialContrastShowsTheOtherMaterialBelowWithoutSwipes()
    {
        // Dumps come after GoMaterialContrast without a material, after red plus a swipe on the
        // upper half, and after a tap, a gold contrast and MaterialContrast.
        string output = Run(Main + "send Manager GetModel A1+1\nwait 0.3\nsend Manager GoMaterialContrast\nwait 0.1\ndump\n" +
                            "send Manager GoMaterialContrast red\nwait 0.1\ntouch 540 400 -30 0\nwait 0.1\ndump\ntap2 540 1500\nwait 0.1\n" +
                            "send Manager GoMaterialContrast gold\nwait 0.1\nsend Manager MaterialContrast\nwait 0.1\ndump");
        string[] dumps = Dumps(output);

        // Without a material no second glasses appear.
        Assert.DoesNotContain("Glasses02", dumps[0]);
        Assert.Contains("MainCamera02 camera rect=(0, 0, 1, 0.5)", dumps[1]);
        // The lower half offers a single material, 1/1, and the swipe changes nothing: A1 in its
        // own colour above and in red below, both at scale 10.
        Assert.Contains("B_Label label \"1/1\"", dumps[1]);
        Assert.Contains("    Glasses01 pos=(0.01, -0.02, 0.45) rot=(5, 10, 2)\n      A1(Clone) pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) scale=(10, 10, 10)\n        frame pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Sydania/Standard color=RGBA(0.1, 0.1, 0.1, 1)", dumps[1]);
        Assert.Contains("    Glasses02 pos=(0.01, -0.02, 0.45) rot=(5, 10, 2)\n      A1(Clone) pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) scale=(10, 10, 10)\n        frame pos=(0.01, -0.02, 0.45) rot=(5, 10, 2) renderer on material=Sydania/Standard color=RGBA(0.8, 0.1, 0.1, 1)", dumps[1]);
        // Only the double tap reports MCGoTryPage(red); MaterialContrast returns to one camera,
        // keeping A1, without a report.
        Assert.Equal(new[] { "MCGoTryPage(red)" }, Activity(output).Where(c => c.StartsWith("MCGoTryPage")));
        Assert.Contains("MainCamera01 camera rect=(0, 0, 1, 1)", dumps[2]);
        Assert.Contains("A1(Clone)", dumps[2]);
        Assert.DoesNotContain("Glasses02", dumps[2]);
    }

    [Fact]
    public void GetStarDataStoresTheUserTakenAtDetection()
    {
        // Detection runs in the first 10 s, and GetIMEI sets the id before two GetStarData calls,
        // one with a face shape and one without.
        string output = Run("face FACE\nwait 10\nsend Manager GetIMEI imei-7\nsend Manager GetStarData Oval\nwait 0.3\nsend Manager GetStarData\nwait 0.3");

        // The text of each server user line after its 13-character prefix is split at the bar
        // separator into id, three slash-joined groups, shape, device model and system.
        string[] rows = output.Split('\n').Where(l => l.StartsWith("server: user ")).Select(l => l.Substring(13).Trim()).ToArray();
        Assert.Equal(2, rows.Length);
        string[] fields = rows[0].Split(" | ");
        Assert.Equal("imei-7", fields[0]);
        Assert.StartsWith("-0.03/-0.09/0.46/", fields[1]);
        Assert.StartsWith("0/-0.105/-0.01/", fields[2]);
        Assert.StartsWith("0.5/0.8/", fields[3]);
        Assert.Equal(new[] { "Oval", SystemInfo.deviceModel, SystemInfo.operatingSystem }, fields.Skip(4));
        // Without a face shape the shape field holds the error text instead.
        Assert.Equal("Access to information error", rows[1].Split(" | ")[4]);
    }

    [Fact]
    public void DatabaseCallsReachTheServerWithValuesWhole()
    {
        // A Player is started directly so the test can call UnityForSQL between waits and look
        // inside it.
        var output = new StringWriter();
        using (Player player = Player.Start(output))
        {
            player.Execute("wait 4");
            UnityForSQL sql = UnityForSQL._instance;
            // The id holds & and =, and the comment and link hold more, so each value must reach
            // the server whole rather than be split as form syntax.
            sql.SQL_LoginFun("dev&1=2", "121.5", "31.2");
            player.Execute("wait 0.1");
            sql.SQL_CommentFun("dev&1=2", "fits well & light = yes");
            player.Execute("wait 0.1");
            sql.SQL_PurchaseFun("dev&1=2", "http://shop.example/buy?frame=A1&v=1");
            player.Execute("wait 0.1");
            sql.SQL_UserFun("dev&1=2", "1/2/3", "4/5/6", "7/8", "Round", "phone", "android");
            player.Execute("wait 0.1");
            sql.SQL_UserFun("other", "0", "0", "0", "Oval", "phone", "android");
            player.Execute("wait 0.1");
            sql.SQL_R_UsersFun("device_id", "dev&1=2");
            player.Execute("wait 0.1");
            // The private result field holds the last read; by device_id it is the one matching
            // row, joined with bars.
            string read = (string)typeof(UnityForSQL).GetField("result", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sql);
            Assert.Equal("dev&1=2 | 1/2/3 | 4/5/6 | 7/8 | Round | phone | android", read);
            sql.SQL_R_UsersFun();
            player.Execute("wait 0.1");
            read = (string)typeof(UnityForSQL).GetField("result", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sql);
            // Reading without a filter gives both users, one row each, with one newline between
            // them and none trailing.
            Assert.Equal(2, read.Split('\n').Length);
        }
        string text = output.ToString();
        // Each server line ends right after the last value, so nothing was cut at & or =.
        Assert.Contains("server: login dev&1=2 | 121.5 | 31.2\n", text);
        Assert.Contains("server: comment dev&1=2 | fits well & light = yes\n", text);
        Assert.Contains("server: purchase dev&1=2 | http://shop.example/buy?frame=A1&v=1\n", text);
    }
}
