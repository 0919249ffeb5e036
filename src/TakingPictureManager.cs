using UnityEngine;
using System;
using System.IO;
using System.Collections;

/// <summary>
/// Taking picture manager.    截图管理器
/// 功能：                       1. 获取头部图片
///                              2. 获取试戴图片（两种）
/// </summary>
public class TakingPictureManager : MonoBehaviour {

    [SerializeField]
    private GameObject NGUIToolsObject;   //视图Root根对象

    [SerializeField]
    private Tracker DalravexTracker;

	/// <summary>
	/// Start this instance.
	/// </summary>
	// Use this for initialization
	void Start () {
        //查找Tracker对象并获取组件
        if (DalravexTracker == null)
        {
            // Fallback lookup throws if no object named "Tracker" exists in the scene.
            DalravexTracker = GameObject.Find("Tracker").GetComponent<Tracker>();
        }
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Gets the head image.
    /// 功能：       截取头部图像
    /// </summary>
    public void GetHeadImage() {
        // NGUI root is hidden before the capture so the head image has no UI in it; GetCapture
        // turns it back on.
        NGUIToolsObject.gameObject.SetActive(false);
        StartCoroutine(GetCapture(true, true, false));
    }


    /// <summary>
    /// Tries the capture camera.
    /// 功能：       截取试戴图像
    /// </summary>
    public void TryCaptureCamera() {
        GlassesListManager._instance.Container_Logo.gameObject.SetActive(true);
        // The 0.3 s delay gives the logo time to be drawn before the frame is read.
        Invoke("TryCaptureInvoke", 0.3f);
    }


    /// <summary>
    /// Contrasts the capture camera.
    /// 功能：       截取对比图像
    /// </summary>
    public void ContrastCaptureCamera() {
        // The contrast counter is hidden for the shot and restored in GetCapture because
        // isHideNGUI is false here.
        GlassesListManager._instance.ContrastNum_Container.gameObject.SetActive(false);
        GlassesListManager._instance.Container_Logo.gameObject.SetActive(true);
        Invoke("ContrastCaptureInvoke", 0.3f);
    }
    void TryCaptureInvoke() {
        StartCoroutine(GetCapture(false, true, true, CaptureType.TryCapture.ToString()));
    }
    void ContrastCaptureInvoke()
    {
        StartCoroutine(GetCapture(false, false, true, CaptureType.ContrastCapture.ToString()));
    }



    /// <summary>
    /// isSaveOnly picks the fixed head-image file and SetHeadImage; otherwise whoForCapture[0]
    /// chooses the Android callback, so non-head captures must pass a CaptureType name.
    /// </summary>
    IEnumerator GetCapture(bool isSaveOnly, bool isHideNGUI, bool isShowLogo, params string[] whoForCapture) {
        // ReadPixels only sees the finished frame after rendering, so it must wait for end of
        // frame.
        yield return new WaitForEndOfFrame();   

        int width = Screen.width;
        int height = Screen.height;
        //获取截图时关闭摄像机
        UserInfoManager._instance.DoStopTracker();
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);  
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);    
        // Bytes are JPEG encoded although the file names end in .png.
        byte[] imagebytes = tex.EncodeToJPG();
        string DirPath = "/mnt/sdcard/telsatix"; 
        if (!Directory.Exists(DirPath))
        {
            Directory.CreateDirectory(DirPath);
        }


        string photoPath=string.Empty;
        if (isSaveOnly)
        {
            // The head image always overwrites one fixed file, so only the latest head shot is
            // kept.
            photoPath = DirPath + "/ralvotec_snap2015_HeadImage.png";
            if (File.Exists(photoPath))
            {
                File.Delete(photoPath);
            }
            File.WriteAllBytes(photoPath, imagebytes); 
        }
        else {
            // Each capture gets its own zero-padded timestamp, down to the millisecond.
            photoPath = DirPath + "/ralvotec_snap" + GetLocalTime() + ".png";
            File.WriteAllBytes(photoPath, imagebytes); 
        }
        tex.Compress(false);
        tex.Apply();              
        Destroy(tex);
        NGUIToolsObject.SetActive(true);

        if (!isHideNGUI)  {
            GlassesListManager._instance.ContrastNum_Container.SetActive(true);
        } 

        if (isShowLogo) {
            GlassesListManager._instance.Container_Logo.SetActive(false);
        }


        if (photoPath != string.Empty) {
            if (isSaveOnly) {
                UnityAndroidManager._instance.SetHeadImage(photoPath);
            }
            else if (whoForCapture[0] == CaptureType.TryCapture.ToString()) {
                UnityAndroidManager._instance.GetTryCapture(photoPath);
            }
            else if (whoForCapture[0] == CaptureType.ContrastCapture.ToString()) {
                UnityAndroidManager._instance.GetContrastCapture(photoPath);
            }
        } 
    }
    /// <summary>
    /// Gets the local time.
    /// </summary>
    /// <returns>The local time.</returns>
    string GetLocalTime()
    {
        // Zero-padded fields, e.g. 2015-3-4 5:06:07.089 gives "20150304050607089".
        return DateTime.Now.ToString("yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Creates the folder.
    /// </summary>
    /// <returns>The folder.</returns>
    /// <param name="path">Path.</param>
    /// <param name="FolderName">Folder name.</param>
    string CreateFolder(string path, string FolderName)
    {
        // Creates the folder only if missing and returns its path either way.
        string dalravexPath = path + "/" + FolderName;
        if (!Directory.Exists(dalravexPath))
        {
            Directory.CreateDirectory(dalravexPath);
        }
        return dalravexPath;
    }
 



}
