/*
 * Bridges the scene and the Android activity: outgoing methods call named Java methods on the
 * current UnityPlayer activity held in jo, and the private methods turn string commands such as
 * "name+version" into calls on GlassesListManager, UserInfoManager and TakingPictureManager. jo is
 * assigned only in Start after the first frame, so every outgoing call needs Start to have got
 * that far.
 */
using UnityEngine;
using System.Collections;

//安卓

using System;

public class UnityAndroidManager : MonoBehaviour {

	/// <summary>
	/// Singleton set in Awake; GlassesListManager and other components call back through it.
	/// </summary>
	public static UnityAndroidManager _instance;

	private AndroidJavaClass jc;

	private AndroidJavaObject jo;


    [SerializeField]
    private TakingPictureManager TakingPicture;

    [SerializeField]
    private Tracker DalravexTracker;

	void Awake(){

		_instance = this;

		//拍照工具
        if (TakingPicture == null) TakingPicture = this.gameObject.GetComponent<TakingPictureManager>();

        // Falls back to the GameObject named "Tracker"; GoCatAR stops it before changing scene.
        if (DalravexTracker == null) DalravexTracker = GameObject.Find("Tracker").GetComponent<Tracker>();

	}

	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForEndOfFrame();

		jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // A DetectionFaceID of 1 is reset to 0 and starts a timed chain: ShowDetectionIntroduce
        // after 1 s, DetectionFace 2.5 s later, then UserInfoManager.StartDetectionFace 1.5 s
        // after that, 5 s in all. Since the value is now 0, the next check also calls showTryUI at
        // once.
        if (PlayerPrefs.GetInt("DetectionFaceID") == 1)
        {
            PlayerPrefs.SetInt("DetectionFaceID", 0);

            Invoke("GoShowDetectionIntroduce", 1f);

        }

        if (PlayerPrefs.GetInt("DetectionFaceID") == 0)
        {

            jo.Call("showTryUI");
        }

        // SceneID 1 is consumed here to send the activity to its main scene; GoCatAR stores 2
        // before loading build index 2.
        if (PlayerPrefs.GetInt("SceneID") == 1)
        {
            PlayerPrefs.SetInt("SceneID", 0);

            jo.Call("GoMainScene");

        }
	}

    void Update()
    {

        // On Android the back button arrives as KeyCode.Escape and is forwarded to the activity.
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            jo.Call("ClickEscape");
        }
    }

    private void GetIMEI(string IMEI)
    {

        UserInfoManager._instance.UserIMEI = IMEI;
    }

    private void GoShowDetectionIntroduce()
    {

        jo.Call("ShowDetectionIntroduce");
        Invoke("GoDetectionFace", 2.5f);
    }

    private void GoDetectionFace()
    {

        jo.Call("DetectionFace");
        Invoke("StartDetectionFace", 1.5f);
    }

    private void StartDetectionFace()
    {

        UserInfoManager._instance.StartDetectionFace();
    }

    public void SetHeadImage(string pathString)
    {

        jo.Call("UserFace", pathString);
    }

    public void SetRecommendSize(int RecommendSize01,int RecommendSize02,int RecommendSize03)
    {

        jo.Call("RecommendSize", RecommendSize01 , RecommendSize02 , RecommendSize03);
    }


	private void GetModel(string glassesName){

        // Expects exactly two '+'-separated parts, so "Frame+3" calls TryGlassesFun("Frame", 3);
        // other part counts are ignored, and int.Parse throws if the version is not a number.
        string[] nameParts = glassesName.Split('+');

        if (nameParts.Length != 2)
        {

            return;
        }
        string thisGlassesName = nameParts[0];

        int glassesVersion = int.Parse(nameParts[1].Trim());

        GlassesListManager._instance.TryGlassesFun(thisGlassesName, glassesVersion);
	}

    public void GoDealLoadEvent(string dealResult) {

        jo.Call("DealLoadEvent", dealResult);
    
    }
	//切换材质
	private void GetMaterial(string materialName){

		GlassesListManager._instance.SwitchMaterialFun (materialName);
	}
	//对比试戴
	private void GoContrastTry(string getString){

        // Same format with four parts: original name, original version, contrast name, contrast
        // version.
        string[] nameParts = getString.Split('+');

        if (nameParts.Length != 4)
        {

            return;
        }
        string O_glassesName = nameParts[0];

        int O_glassesVersion = int.Parse(nameParts[1].Trim());

        string C_glassesName = nameParts[2];

        int C_glassesVersion = int.Parse(nameParts[3].Trim());

        GlassesListManager._instance.ContrastTryFun(O_glassesName, O_glassesVersion, C_glassesName, C_glassesVersion);
	}

	private void GoMaterialContrast(string getMaterialName){
		
		// An empty material name is ignored, so no material comparison starts.
		if (getMaterialName == string.Empty) {
			
			return;
		}
		
		GlassesListManager._instance.MaterialContrastFun (getMaterialName);
	}

	//拍照试戴
	private void GoTryCapture(){

        TakingPicture.TryCaptureCamera();
	}
	//对比拍照
	private void GoContrastCapture(){

        TakingPicture.ContrastCaptureCamera();
	}

    public void GetTryCapture(string pathString)
    {

        jo.Call("TryCapture", pathString);
    }
    public void GetContrastCapture(string pathString)
    {

        jo.Call("ContrastCapture", pathString);
    }

	private void GlassesContrast(){

		GlassesListManager._instance.EscGlassesContrast ();
	}

	private void MaterialContrast(){

		GlassesListManager._instance.EscMaterialContrast ();
	}

    private void GetStarData(string starData)
    {

        UserInfoManager._instance.GetUserOtherInfoFun(starData);
    }

    public void GoDealFaceInfo() {


        jo.Call("DealFaceInfo");

    }
    //重新识别
    private void ResetFaceDetect() {


        UserInfoManager._instance.isDetectionFace = true;

    }
    //开启检测
    private void StartTracker()
    {

        UserInfoManager._instance.DoStartTracker();
    }
    //关闭检测
    private void StopTracker()
    {

        UserInfoManager._instance.DoStopTracker();
    }

    private void GoCatAR(){

        DalravexTracker.StopTracker();

        PlayerPrefs.SetInt("SceneID", 2);
        Application.LoadLevel(2);
    
    }

    public void ClickGCGoTryPage(string getGlassesName, int theVersion, string getMaterialName) {

        // Cuts the object name at its first '(' to drop the "(Clone)" suffix, so "Frame(Clone)"
        // with version 3 becomes "Frame+3", the format GetModel parses.
        string[] nameParts = getGlassesName.Split('(');
        string glassesName = nameParts[0] + "+" + theVersion;

        jo.Call("GCGoTryPage", glassesName, getMaterialName);
    
    }

    public void ClickMCGoTryPage(string getMaterialName)
    {

        jo.Call("MCGoTryPage", getMaterialName);
    
    }

    public void DealBackspaceEvent()
    {
        jo.Call("BackspceEvent");
    }

    public void DealEnterEvent()
    {
        jo.Call("EnterEvent");
    }
}
