// The scenes that Unity would load, built in build order (0 Init, 1 Main, 2 load) and by name (show and Demo01,
// from the CatAR bundles), each object holding the scripts and fields that its scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene's objects and wires their fields, with one builder per scene name.
/// </summary>
static class Scenes
{
    /// <summary>
    /// The builders are only handed to Host here. Player calls this before it loads Init.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Init", BuildInit);
        Host.RegisterScene("Main", BuildMain);
        Host.RegisterScene("load", BuildLoad);
        Host.RegisterScene("show", BuildShow);
        Host.RegisterScene("Demo01", BuildDemo01);
    }

    /// <summary>
    /// A null parent makes a root object. Passing active false leaves the object inactive, which
    /// also hides its whole subtree from Dump.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

    /// <summary>Sets a field as the editor would, private [SerializeField] ones included.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Makes one new object per widget, named and parented as given, carrying only the component T,
    /// which is returned.
    /// </summary>
    static T Widget<T>(string name, GameObject parent, bool active = true) where T : Component, new() => Add<T>(Obj(name, parent, active));

    static Material Mat(string name, string shader) => new Material(Shader.Find(shader)) { name = name };

    static Camera Cam(string name, bool active = true, string tag = "Untagged")
    {
        GameObject go = Obj(name, null, active);
        go.tag = tag;
        return Add<Camera>(go);
    }

    static void BuildInit()
    {
        GameObject init = Obj("Init");
        GameObject notNet = Obj("NotNet", null, false);
        // NotNet is a separate root left inactive, and only InitMain holds a reference to it.
        Add<InitMain>(init).NotNet = notNet;
        var face = Add<FaceInformationAnimation>(init);
        face.PointContainer = Widget<UIWidget>("PointContainer", init).gameObject;
        // Range(1, 3) yields 1, 2, 3, so three sprites, Line01 to Line03, sit under PointContainer
        // in that order in runLineArray.
        face.runLineArray = Enumerable.Range(1, 3).Select(i => Widget<UISprite>("Line0" + i, face.PointContainer).gameObject).ToArray();
        face.glassesTexture = Widget<UITexture>("GlassesTexture", init).gameObject;
        face.EyeContainer = Widget<UIWidget>("EyeContainer", init).gameObject;
        face.RightEye = Widget<UISprite>("RightEye", face.EyeContainer);
        face.LeftEye = Widget<UISprite>("LeftEye", face.EyeContainer);
        face.E_Sprite01 = Widget<UISprite>("E_Sprite01", face.EyeContainer);
        face.E_Sprite02 = Widget<UISprite>("E_Sprite02", face.EyeContainer);
        face.E_Info = Widget<UISprite>("E_Info", face.EyeContainer);
        // GlassesContainer is a plain object, unlike EyeContainer, which carries a UIWidget.
        face.GlassesContainer = Obj("GlassesContainer", init);
        face.G_Point = Widget<UISprite>("G_Point", face.GlassesContainer);
        face.G_Sprite01 = Widget<UISprite>("G_Sprite01", face.GlassesContainer);
        face.G_Sprite02 = Widget<UISprite>("G_Sprite02", face.GlassesContainer);
        face.G_Sprite03 = Widget<UISprite>("G_Sprite03", face.GlassesContainer);
        face.G_Info01 = Widget<UISprite>("G_Info01", face.GlassesContainer);
        face.G_Info02 = Widget<UISprite>("G_Info02", face.GlassesContainer);

        GameObject loading = Obj("Loading");
        var anim = Add<LoadAnim>(loading);
        anim.CatBody = Widget<UISprite>("CatBody", loading);
        anim.CatBody.spriteName = "body01";
        anim.PointArr = Enumerable.Range(1, 3).Select(i => Obj("Dot" + i, loading)).ToArray();
    }

    static void BuildMain()
    {
        Cam("Main Camera", true, "MainCamera");

        GameObject glasses = Obj("Glasses");
        GameObject glasses01 = Obj("Glasses01", glasses);
        // Glasses02 starts inactive. It becomes both the second bundle parent and
        // SplitScreenToContrast's GlassesModel02.
        GameObject glasses02 = Obj("Glasses02", glasses, false);

        GameObject trackerObject = Obj("Tracker");
        var tracker = Add<Tracker>(trackerObject);
        // JarUnzipper sits on the Tracker's own object, and the Tracker reaches it through this
        // field.
        tracker.Unzipper = Add<JarUnzipper>(trackerObject);
        // There are two renderers here: the tracker's, with the TrackerView material, and the
        // warning text's, which gets no material.
        Add<MeshRenderer>(trackerObject).material = Mat("TrackerView", "Unlit/Texture");
        tracker.warningText = Obj("WarningText", trackerObject);
        Add<MeshRenderer>(tracker.warningText);
        tracker.CameraViewMaterial = Mat("CameraView", "Unlit/Texture");
        tracker.ControllableObjects = new[] { glasses.transform };

        // The 01 camera pair is active and the 02 pair inactive. All four go to
        // SplitScreenToContrast below.
        Camera main01 = Cam("MainCamera01"), video01 = Cam("VideoCamera01");
        Camera main02 = Cam("MainCamera02", false), video02 = Cam("VideoCamera02", false);

        GameObject video = Obj("Video");
        // VideoController and DrewFeatureLines_Points share the one Tracker instance.
        Add<VideoController>(video).Tracker = tracker;
        var lines = Add<DrewFeatureLines_Points>(video);
        lines.PanxTracker = tracker;
        lines.LineMaterials = Mat("Lines", "Hidden/Internal-Colored");
        lines.BGRMaterials = Mat("BGR", "Unlit/Texture");

        GameObject ui = Obj("UI Root");
        GameObject contrastBG = Obj("ContrastBG_Container", ui);
        GameObject contrastNum = Obj("ContrastNum_Container", ui);
        GameObject logo = Obj("Container_Logo", ui);
        Widget<UITexture>("Logo", logo);

        GameObject manager = Obj("Manager");
        Add<UnityAndroidManager>(manager);
        // Set reaches NGUIToolsObject by reflection and gives it the UI root.
        Set(Add<TakingPictureManager>(manager), "NGUIToolsObject", ui);
        Add<UserInfoManager>(manager);
        var list = Add<GlassesListManager>(manager);
        list.OriginalGlassesList = new List<GameObject>();
        list.ContrastGlassesList = new List<GameObject>();
        list.ContrastBG_Container = contrastBG;
        list.ContrastNum_Container = contrastNum;
        list.Container_Logo = logo;
        // The A and B labels are children of the ContrastNum container, so making that container
        // inactive hides them too.
        list.A_Label = Widget<UILabel>("A_Label", contrastNum);
        list.B_Label = Widget<UILabel>("B_Label", contrastNum);
        var bundles = Add<LoadAssetBundleManager>(manager);
        bundles.ParentAddChild01 = glasses01;
        bundles.ParentAddChild02 = glasses02;
        Set(bundles, "occluder_mask", Mat("Occluder", "Mask/Occluder"));
        // Shader.Find is applied to each name in turn, so ShaderArray keeps these four entries in
        // this order.
        bundles.ShaderArray = new[] { "Sydania/Standard", "Sydania/Standard (Specular setup)", "Standard", "Standard (Specular setup)" }
            .Select(Shader.Find).ToArray();
        var split = Add<SplitScreenToContrast>(manager);
        split.MainCamera01 = main01;
        split.VideoCamera01 = video01;
        split.MainCamera02 = main02;
        split.VideoCamera02 = video02;
        split.GlassesModel02 = glasses02;
        Add<AutoGetRecommendSize>(manager);
        Add<UnityForSQL>(manager);
    }

    static void BuildLoad()
    {
        GameObject load = Obj("LoadScene");
        Add<LoadScene>(load).LoadingBar = Widget<UISlider>("LoadingBar", load);
    }

    static void BuildShow()
    {
        GameObject show = Obj("Show");
        var scene = Add<ShowScene>(show);
        var events = Add<LabelEvent>(show);
        Add<AudioSource>(show).clip = new AudioClip { name = "show" };
        scene.Cam = Add<Camera>(Obj("Camera", show));
        scene.Cam.tag = "MainCamera";
        scene.Eye_0 = Obj("Eye_0", show);
        scene.Eye_1 = Obj("Eye_1", show);
        // One AnimationClip, "open", with length 4, is shared by LabelEvent and ShowScene, so
        // events added through one are seen by the other.
        events.clip = scene.clip = new AnimationClip { name = "open", length = 4f };
        GameObject label = Obj("Label", show);
        scene.text = Add<UILabel>(label);
        // The Label object carries both the UILabel and an Animator. That Animator goes to both
        // LabelEvent.label and ShowScene.label, just as the Cat animator goes to both Ani fields.
        events.label = scene.label = Add<Animator>(label);
        events.Ani = scene.Ani = Add<Animator>(Obj("Cat", show));
        scene.tips = Obj("Tips", show, false);
    }

    /// <summary>
    /// There are four button names and eight animation names. Buttons followed by animations give
    /// the twelve Sounds and twelve Effect entries, so index i matches across both arrays; index 4
    /// is gongfu in each.
    /// </summary>
    static readonly string[] buttons = { "xingzou", "bukaixin", "shuijiao", "qiaomen" };
    static readonly string[] animations = { "gongfu", "zhanli", "chongzi", "dancer", "haqie", "jiaohuaquanquan", "motou", "moduzi" };

    static void BuildDemo01()
    {
        GameObject arCamera = Obj("ARCamera");
        arCamera.tag = "MainCamera";
        Add<Camera>(arCamera);

        GameObject ui = Obj("UI Root");
        var root = Add<UIRoot>(ui);
        GameObject container = Obj("Container", ui);
        // Makes one UIButton object per name, under Container, in the order of buttons.
        UIButton[] catButtons = buttons.Select(b => Widget<UIButton>(b, container)).ToArray();
        GameObject upUI = Obj("UpUI", ui);
        GameObject loadTry = Widget<UIButton>("LoadTry", upUI).gameObject;
        GameObject loadScene = Widget<UIButton>("LoadScene", upUI).gameObject;

        GameObject target = Obj("UserDefinedTarget");
        // The handler's ren list starts empty. Init fills it with renderers whose parent holds
        // playanimations, such as CatBody's, whose parent Cat carries playanimations.
        var handler = Add<UserDefinedTargetEventHandler>(target);
        GameObject cat = Obj("Cat", target);
        cat.transform.position = new Vector3(0, 0, 10);
        var play = Add<playanimations>(cat);
        Add<Animator>(cat);
        Add<AudioSource>(cat);
        play._buttons = catButtons;
        play.Sounds = buttons.Concat(animations).Select(n => new AudioClip { name = n }).ToArray();
        play.Effect = buttons.Concat(animations).Select(n => Obj(n, cat, false)).ToArray();
        play.UpUI = Add<TweenPosition>(upUI);
        play.Play_Reverse = Add<UpUIAnimation>(upUI);
        play.Container = container;
        play.ARCamera = arCamera;
        // Get adds a UIEventListener when the object has none, and Player's click command invokes
        // this onClick.
        UIEventListener.Get(loadTry).onClick = go => play.LoadTry();
        UIEventListener.Get(loadScene).onClick = go => play.LoadScene();
        var body = Add<MeshRenderer>(Obj("CatBody", cat));
        // The body renderer starts off, so the cat stays hidden until something enables it, such
        // as the player's "target on" command.
        body.enabled = false;
        body.material = Mat("Cat", "Standard");
        // Head and Belly are 3 by 2 by 1 boxes placed two units above and below Cat's origin, told
        // apart by their tags, head and duzi.
        Collider head = Add<Collider>(Obj("Head", cat));
        head.tag = "head";
        head.transform.localPosition = new Vector3(0, 2, 0);
        head.size = new Vector3(3, 2, 1);
        Collider belly = Add<Collider>(Obj("Belly", cat));
        belly.tag = "duzi";
        belly.transform.localPosition = new Vector3(0, -2, 0);
        belly.size = new Vector3(3, 2, 1);

        // ControlSound gets the UIRoot, the target handler and the cat body renderer from this
        // scene.
        var sound = Add<ControlSound>(Obj("ControlSound"));
        sound.root = root;
        sound.Users = handler;
        sound.Cat = body;
    }
}
