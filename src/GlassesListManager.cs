/*
 * Drives two try-on slots, an original (A) and a contrast (B) glasses object, and a split-screen
 * comparison between them. TryGlassesFun, ContrastTryFun and MaterialContrastFun destroy or reuse
 * instantiated glasses, start loads through LoadAssetBundleManager and switch the split view
 * through SplitScreenToContrast. After MaterialUINumFun enables split screen, Update turns
 * horizontal swipes on the upper or lower half into material changes for A or B. A double click in
 * OnGUI picks a side, reports it to UnityAndroidManager and leaves split screen. isSplitScreen and
 * isSwitchForTrue gate both input paths, and HideSplitScreenUI clears them.
 */
using UnityEngine;

using System.Collections.Generic;

public class GlassesListManager : MonoBehaviour {

	/// <summary>
	/// Singleton reference set in Awake; UnityAndroidManager reaches this component through it, and
	/// with several instances the last one to run Awake is the one used.
	/// </summary>
	public static GlassesListManager _instance;

    //现在试戴的镜框资源
	public List<GameObject> OriginalGlassesList;
    //跟上面对比试戴的镜框资源
    public List<GameObject> ContrastGlassesList;
    //现在试戴的镜框
	public GameObject OriginalTry;
    //对比试戴的镜框
    public GameObject ContrastTry;


	//上一个加载出来的镜框（材质集合）
	public Dictionary<string,Material> dictAssetBundleRefs;

    //原始材质名字
    public string OriginalTryMaterialName;

    //对比材质名字
    public string ContrastTryMaterialName;

    /// <summary>
    /// Falls back to a component on the same GameObject in Awake when not assigned in the
    /// Inspector; it supplies the two slot parents, their layer names and every material and load
    /// call.
    /// </summary>
    [SerializeField]
    private LoadAssetBundleManager LoadAssetBundle;

    /// <summary>
    /// Fetched from the same GameObject in Awake; entering and leaving split view go through its
    /// SplitScreenForTrueEvent and SplitScreenForFalseEvent.
    /// </summary>
    private SplitScreenToContrast SSC;

    public GameObject ContrastBG_Container;
    public GameObject ContrastNum_Container;

    public GameObject Container_Logo;

    /// <summary>
    /// Show each slot's current material position as "current/count", for example "2/5".
    /// </summary>
    public UILabel A_Label;
    public UILabel B_Label;


	void Awake(){

		_instance = this;

        if (LoadAssetBundle == null) LoadAssetBundle = this.gameObject.GetComponent<LoadAssetBundleManager>();

         dictAssetBundleRefs = new Dictionary<string,Material>();

        SSC = this.GetComponent<SplitScreenToContrast>();

      

	}

    /// <summary>
    /// Hides the split-screen containers and the logo so the scene opens in single view.
    /// </summary>
    void Start() {

        HideSplitScreenUI();

        Container_Logo.gameObject.SetActive(false);

    }

    /// <summary>
    /// True while a comparison is on; set by MaterialUINumFun and MaterialContrastFun, cleared by
    /// HideSplitScreenUI, and required by both the swipe handling in Update and the double click in
    /// OnGUI.
    /// </summary>
    private bool isSplitScreen = false;

    private Vector2 touchPosition;
    private Vector2 touchDeltaPosition;

    /// <summary>
    /// Arms one swipe per touch: set when a touch begins and cleared after a switch, so a long drag
    /// changes the material at most once.
    /// </summary>
    private bool isGrid = false;

    /// <summary>
    /// Which half the current touch began on, A for the upper half and B for the lower; exactly one
    /// is true after a touch begins.
    /// </summary>
    private bool isAGrid = false;

    private bool isBGrid = false;

    /// <summary>
    /// True in glasses comparison (MaterialUINumFun), false in material comparison
    /// (MaterialContrastFun). Swipes only work while it is true, and in OnGUI it chooses between
    /// reporting glasses name, version and material or the material alone.
    /// </summary>
    private bool isSwitchForTrue = false;

    /// <summary>
    /// Zero-based indices into each slot's materialNameArray; SwitchMaterialFun wraps them into the
    /// range 0 to count minus 1.
    /// </summary>
    private int switchID_A = 0;
    private int switchID_B = 0;

    //A,B的材质UI统计

    public int O_versionID = 1;

    /// <summary>
    /// Version of the contrast glasses, set by ContrastTryFun and sent back with the glasses name
    /// when the contrast side is adopted by a double click.
    /// </summary>
    public int C_versionID = 1;

    /// <summary>
    /// Material count for slot A and the one-based position shown in A_Label; the count comes from
    /// materialNameArray.Length in MaterialUINumFun.
    /// </summary>
    private int A_UICount = 1;
    private int A_UICurrentInt = 1;

    private int B_UICount = 1;
    private int B_UICurrentInt = 1;



    void Update() {

        // Only the first touch is read, and only during glasses comparison.
        if (isSplitScreen && Input.touchCount > 0 && isSwitchForTrue)
        {
 
            // Touch coordinates start at the bottom of the screen, so y >= Screen.height / 2 is
            // the upper half and selects slot A; on a 1920-pixel-high screen, y = 1000 picks A and
            // y = 900 picks B. The halving is integer division.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {

                touchPosition = Vector2.zero;

                touchPosition = Input.GetTouch(0).position;

                if (touchPosition.y >= Screen.height / 2)
                {

                    isBGrid = false;

                    isAGrid = true;
                }

                if (touchPosition.y < Screen.height / 2)
                {

                    isAGrid = false;

                    isBGrid = true;
                }

                isGrid = true;

            }
            // Each Moved event's horizontal delta is compared with a threshold of 0.24 pixels
            // either way; a positive delta (moving right) steps the index back and a negative one
            // steps it forward, through isRight in SwitchMaterialFun.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {

                touchDeltaPosition = Vector2.zero;

                touchDeltaPosition = Input.GetTouch(0).deltaPosition;

                if (touchDeltaPosition.x > 0.24f && isGrid)
                {

                    if (!isBGrid && isAGrid && OriginalTry != null)
                    {
                        SwitchMaterialFun(LoadAssetBundle.ParentAddChild01, LoadAssetBundle.TheAddChildLayer01, true, true);

                    }
                    if (!isAGrid && isBGrid && ContrastTry != null)
                    {
                        SwitchMaterialFun(LoadAssetBundle.ParentAddChild02, LoadAssetBundle.TheAddChildLayer02, false, true);
                    }


                    // Disarming after the first qualifying move means a new touch must begin
                    // before the next switch; the flags are cleared even when the slot had no
                    // glasses object.
                    isAGrid = false;
                    isBGrid = false;
                    isGrid = false;

                }

                if (touchDeltaPosition.x < -0.24f && isGrid)
                {

                    if (!isBGrid && isAGrid && OriginalTry != null)
                    {
                        SwitchMaterialFun(LoadAssetBundle.ParentAddChild01, LoadAssetBundle.TheAddChildLayer01, true, false);
                    }
                    if (!isAGrid && isBGrid && ContrastTry != null)
                    {
                        SwitchMaterialFun(LoadAssetBundle.ParentAddChild02, LoadAssetBundle.TheAddChildLayer02, false, false);
                    }

                    isAGrid = false;
                    isBGrid = false;
                    isGrid = false;

                }
            }
        }
    }

    /// <summary>
    /// A double click during split screen ends the comparison and tells UnityAndroidManager which
    /// side was chosen. Event.mousePosition counts y from the top, unlike touch positions, so y
    /// &gt; Screen.height / 2 here is the lower half, the B side.
    /// </summary>
    void OnGUI()
    {

        if (isSplitScreen)
        {
            Event e = Event.current;
            // Only a mouse-down event with clickCount 2 counts; single clicks and other event
            // types pass through.
            if (e != null && e.isMouse && e.type == EventType.MouseDown && e.clickCount == 2)
            {

                // Adopting the contrast side needs a contrast object; without one, or on an
                // upper-half click, control falls through to report the original.
                if (ContrastTry != null)
                {
                    if (e.mousePosition.y > Screen.height / 2) //原试戴改变
                    {

                        GameObject getGlasses = null;
                        // Every original is hidden first so only the matching object stays active.
                        for (int i = 0; i < OriginalGlassesList.Count; i++)
                        {

                            OriginalGlassesList[i].gameObject.SetActive(false);
                        }
                        // The original list is searched for an object with the same name as the
                        // contrast object; the first match becomes the visible original.
                        for (int o = 0; o < OriginalGlassesList.Count; o++)
                        {

                            if (OriginalGlassesList[o].gameObject.name == ContrastTry.gameObject.name)
                            {
                                getGlasses = OriginalGlassesList[o].gameObject;
                                getGlasses.gameObject.SetActive(true);
                                break;
                            }
                        }
                        // When no name matches, nothing is reported or reassigned, but the
                        // contrast list is still hidden and split screen still ends.
                        if (getGlasses != null )
                        {
                            // The contrast material is carried over so the adopted original keeps
                            // the look shown on the B side.
                            if (ContrastTryMaterialName != null) {
                                OriginalTryMaterialName = ContrastTryMaterialName;


                                OriginalTry = getGlasses;

                                LoadAssetBundle.SetMaterialFun(getGlasses, LoadAssetBundle.ParentAddChild01, true, ContrastTryMaterialName, true, false);

                                if (isSwitchForTrue)
                                {

                                    UnityAndroidManager._instance.ClickGCGoTryPage(getGlasses.name, C_versionID, ContrastTryMaterialName);
                                }
                                else
                                {

                                    UnityAndroidManager._instance.ClickMCGoTryPage(ContrastTryMaterialName);
                                } 
                            
                            }
                        }

                        // Hiding every contrast object leaves only the adopted original on screen.
                        for (int u = 0; u < ContrastGlassesList.Count; u++)
                        {

                            ContrastGlassesList[u].gameObject.SetActive(false);
                        }

                        HideSplitScreenUI();

                        SSC.SplitScreenForFalseEvent();

                        // Returning here keeps the same click from also reporting the original
                        // below.
                        return;
                    }
                }

                // Upper-half clicks, and clicks with no contrast object, keep the original; with
                // no original either, split screen stays on.
                if (OriginalTry != null)
                {

                    if (isSwitchForTrue) {

                        UnityAndroidManager._instance.ClickGCGoTryPage(OriginalTry.name, O_versionID, OriginalTryMaterialName);
                    }
                    else
                    {

                        UnityAndroidManager._instance.ClickMCGoTryPage(OriginalTryMaterialName);
                    }

                    HideSplitScreenUI();

                    SSC.SplitScreenForFalseEvent();

                }
            }
        }
    
    }


    //左右滑动换材质
    void SwitchMaterialFun(GameObject ParentAddChild, string TheAddChildLayer, bool isA, bool isRight)
    {


        // Moves the selected slot's material index one step with wrap-around, updates its label
        // and applies that material. isRight decrements, so with 3 materials and index 0 a right
        // swipe gives -1, which wraps to 2 and shows "3/3"; a left swipe from 2 gives 3, which
        // wraps to 0 and shows "1/3".
        if (isRight)
        {
            if (isA)
            {
                switchID_A -= 1;
            }
            else switchID_B -= 1;
        }
        else
        {

            if (isA)
            {
                switchID_A += 1;
            }
            else switchID_B += 1;
        }


        // Both indices are wrapped on each call, whichever slot moved.
        if (switchID_A > A_UICount - 1)
        {
            switchID_A = 0;
        }
        if (switchID_A < 0)
        {
            switchID_A = A_UICount - 1;
        }

        if (switchID_B > B_UICount - 1)
        {
            switchID_B = 0;
        }
        if (switchID_B < 0)
        {
            switchID_B = B_UICount - 1;
        }


        if (isA)
        {
            A_UICurrentInt = switchID_A + 1;
            A_Label.text = A_UICurrentInt + "/" + A_UICount;
        }
        else
        {
            B_UICurrentInt = switchID_B + 1;
            B_Label.text = B_UICurrentInt + "/" + B_UICount;
        }

        // The slot object is chosen by comparing the parent reference with ParentAddChild01, while
        // the index, label and material name field follow isA; Update always passes matching
        // pairs.
        GameObject getOriObj = null;

        if (ParentAddChild == LoadAssetBundle.ParentAddChild01)
        {

            getOriObj = OriginalTry;
        }
        else
        {

            getOriObj = ContrastTry;
        }

        if (getOriObj != null)
        {

            if (isA)
            {
                // The name at the new index is stored as slot A's current material before being
                // applied, so a later double click reports it.
                string CG_Name = getOriObj.GetComponent<GlassesJsonManager>().materialNameArray[switchID_A];

                OriginalTryMaterialName = CG_Name;

                LoadAssetBundle.SetMaterialFun(getOriObj, ParentAddChild, true, CG_Name, true, false);
            }
            else
            {

                string CG_Name_2 = getOriObj.GetComponent<GlassesJsonManager>().materialNameArray[switchID_B];

                ContrastTryMaterialName = CG_Name_2;

                LoadAssetBundle.SetMaterialFun(getOriObj, ParentAddChild, true, CG_Name_2, false, true);
            }

        }


    }

    /// <summary>
    /// Resets the material counter of slot A ("O_isShow"), slot B ("C_isShow") or both (any other
    /// value, including the default empty string) to position 1 of N, where N is that glasses
    /// object's material count, for example "1/4" for four materials. It then shows the split UI
    /// and enables swipes and double clicks. A slot whose object is null keeps its old counter.
    /// </summary>
    public void MaterialUINumFun(string whoIsShow = "") {

        ShowSplitScreenUI();

        if (whoIsShow == "O_isShow")
        {


            if (OriginalTry != null)
            {
                A_UICount = 1;
                A_UICurrentInt = 1;
                switchID_A = 0;
                A_Label.text = "1/1";

                A_UICount = OriginalTry.GetComponent<GlassesJsonManager>().materialNameArray.Length;
                A_Label.text = A_UICurrentInt + "/" + A_UICount;
            }
        }
        else if (whoIsShow == "C_isShow")
        {

            if (ContrastTry != null)
            {
                B_UICount = 1;
                B_UICurrentInt = 1;
                switchID_B = 0;
                B_Label.text = "1/1";
                B_UICount = ContrastTry.GetComponent<GlassesJsonManager>().materialNameArray.Length;
                B_Label.text = B_UICurrentInt + "/" + B_UICount;
            }
        }
        else
        {


            if (OriginalTry != null)
            {
                A_UICount = 1;
                A_UICurrentInt = 1;
                switchID_A = 0;
                A_Label.text = "1/1";

                A_UICount = OriginalTry.GetComponent<GlassesJsonManager>().materialNameArray.Length;
                A_Label.text = A_UICurrentInt + "/" + A_UICount;
            }
            if (ContrastTry != null)
            {
                B_UICount = 1;
                B_UICurrentInt = 1;
                switchID_B = 0;
                B_Label.text = "1/1";
                B_UICount = ContrastTry.GetComponent<GlassesJsonManager>().materialNameArray.Length;
                B_Label.text = B_UICurrentInt + "/" + B_UICount;
            }
        }


        isSwitchForTrue = true;

        isSplitScreen = true;
    }

    /// <summary>
    /// Only activates the containers; the callers set the input flags themselves.
    /// </summary>
    void ShowSplitScreenUI() {



        ContrastBG_Container.gameObject.SetActive(true);
        ContrastNum_Container.gameObject.SetActive(true);
    }
    /// <summary>
    /// Besides hiding the containers, clears both input flags, so swipes and double clicks stop
    /// until split screen is entered again.
    /// </summary>
    void HideSplitScreenUI() {

        isSwitchForTrue = false;

        isSplitScreen = false;

        ContrastBG_Container.gameObject.SetActive(false);
        ContrastNum_Container.gameObject.SetActive(false);
    
    }


	//镜框试戴
    public void TryGlassesFun(string glassesName, int O_Version)
    {
        // Starts a single try-on: stores the version, destroys every instantiated glasses object
        // in both lists, empties the lists and slot references, then starts loading only the
        // original glasses.
        O_versionID = 1;

        O_versionID = O_Version;

		//清空镜框集合
		for (int i = 0; i < OriginalGlassesList.Count; i++) {

			// Destroy takes effect at the end of the frame, so the entries are nulled and the
			// lists cleared right away to drop the references.
			Destroy(OriginalGlassesList[i].gameObject);

			OriginalGlassesList[i] = null;
		}
        for (int i = 0; i < ContrastGlassesList.Count; i++)
        {

            Destroy(ContrastGlassesList[i].gameObject);

            ContrastGlassesList[i] = null;
        }


        OriginalGlassesList.Clear();
        ContrastGlassesList.Clear();

        OriginalTry = null;
        ContrastTry = null;

        //加载

        StartCoroutine(LoadAssetBundle.GetResourcesFun(glassesName, O_Version, true, false, false));

	}

	//材质切换
	public void SwitchMaterialFun(string materialName)
	{
		// Applies a material to slot A only; when no original is loaded the call does nothing.
		if (OriginalTry != null)
		{
			LoadAssetBundle.SetMaterialFun(OriginalTry, LoadAssetBundle.ParentAddChild01,true, materialName,true, false);
		}
	}

    //对齐对比试戴
    public void ContrastTryFun(string O_glasses, int O_Version, string C_glasses, int C_Version)
    {
        // Starts a glasses comparison: stores both versions, destroys and forgets every
        // instantiated glasses object, enters split view, shows the background and resets both
        // labels, then gets each side either from its list or by starting a load.
        O_versionID = 1;

        C_versionID = 1;

        O_versionID = O_Version;

        C_versionID = C_Version;
        //清空镜框集合
        for (int i = 0; i < OriginalGlassesList.Count; i++)
        {

            Destroy(OriginalGlassesList[i].gameObject);

            OriginalGlassesList[i] = null;
        }
        for (int i = 0; i < ContrastGlassesList.Count; i++)
        {

            Destroy(ContrastGlassesList[i].gameObject);

            ContrastGlassesList[i] = null;
        }


        OriginalGlassesList.Clear();
        ContrastGlassesList.Clear();

        OriginalTry = null;
        ContrastTry = null;

        //初始化对比状态分屏
        SSC.SplitScreenForTrueEvent();
        ContrastBG_Container.gameObject.SetActive(true);

        A_Label.text = "1/1";
        B_Label.text = "1/1";

        //原
        for (int i = 0; i < OriginalGlassesList.Count; i++)
        {

            OriginalGlassesList[i].gameObject.SetActive(false);
        }

        // An object counts as already loaded when its name equals the requested name plus the
        // "(Clone)" suffix Unity adds to instantiated copies; with an empty list, or when the last
        // entry does not match, a load coroutine is started instead.
        if (OriginalGlassesList.Count == 0)
        {

            StartCoroutine(LoadAssetBundle.GetResourcesFun(O_glasses, O_Version, true, false, true));

        }
        else {

            for (int i = 0; i < OriginalGlassesList.Count; i++)
            {

                if (OriginalGlassesList[i].name == (O_glasses + "(Clone)"))
                {
                    OriginalGlassesList[i].gameObject.SetActive(true);
                    OriginalTry = OriginalGlassesList[i].gameObject;

                    MaterialUINumFun("O_isShow");
                    

                    break;
                }
                else if (i == OriginalGlassesList.Count - 1)
                {


                    StartCoroutine(LoadAssetBundle.GetResourcesFun(O_glasses, O_Version, true, false, true));

                }
            }
        
        }

        //对比
        for (int i = 0; i < ContrastGlassesList.Count; i++)
        {

            ContrastGlassesList[i].gameObject.SetActive(false);
        }

        if (ContrastGlassesList.Count == 0)
        {

            StartCoroutine(LoadAssetBundle.GetResourcesFun(C_glasses, C_Version, false, true, true));

        }
        else
        {

            for (int i = 0; i < ContrastGlassesList.Count; i++)
            {

                if (ContrastGlassesList[i].name == (C_glasses + "(Clone)"))
                {
                    ContrastGlassesList[i].gameObject.SetActive(true);
                    ContrastTry = ContrastGlassesList[i].gameObject;

                    MaterialUINumFun("C_isShow");


                    break;
                }
                else if (i == OriginalGlassesList.Count - 1)
                {

                    StartCoroutine(LoadAssetBundle.GetResourcesFun(C_glasses, C_Version, false, true, true));

                }
            }

        }


    }

    //对齐材质对比
    public void MaterialContrastFun(string C_MaterialName)
    {

        // Material comparison shows the same glasses on both sides: the contrast list is searched
        // for an object named like OriginalTry, which must not be null. The last match wins, and
        // if none matches, ContrastTry keeps whatever it held before.
        for (int i = 0; i < ContrastGlassesList.Count; i++)
        {

            if (OriginalTry.gameObject.name == ContrastGlassesList[i].gameObject.name)
            {

                ContrastTry = ContrastGlassesList[i].gameObject;
            }
        }

        // Without any contrast object nothing changes and split screen is not entered.
        if (ContrastTry == null)
        {

            return;
        }

        SSC.SplitScreenForTrueEvent();
        ContrastBG_Container.gameObject.SetActive(true);

        A_Label.text = "1/1";
        B_Label.text = "1/1";

        ShowSplitScreenUI();

        // Swipes stay off here, and a double click reports only the material, through
        // ClickMCGoTryPage.
        isSwitchForTrue = false;

        isSplitScreen = true;

        OriginalTry.gameObject.SetActive(true);
        ContrastTry.gameObject.SetActive(true);

        // Stored so a double click on the lower half can carry this material over to the original.
        ContrastTryMaterialName = C_MaterialName;

        LoadAssetBundle.SetMaterialFun(ContrastTry, LoadAssetBundle.ParentAddChild02, true, C_MaterialName, false, true);

    }

    //get_Esc品种对比
    public void EscGlassesContrast() {

        // Leaving a glasses comparison hides both slots; both references must be non-null here.
        OriginalTry.gameObject.SetActive(false);
        ContrastTry.gameObject.SetActive(false);

        HideSplitScreenUI();

        SSC.SplitScreenForFalseEvent();


    }

    //get_Esc材质对比
    public void EscMaterialContrast() {

        // Leaving a material comparison keeps the original visible and hides only the contrast
        // object.
        OriginalTry.gameObject.SetActive(true);
        ContrastTry.gameObject.SetActive(false);

        HideSplitScreenUI();

        SSC.SplitScreenForFalseEvent();
    }







}
