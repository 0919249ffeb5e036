/*
 * Collects face-tracking and device data and passes it on. Awake publishes the instance through
 * _instance and finds the tracker and picture manager if they were not assigned. While
 * isDetectionFace is set and the network is reachable, Update polls the tracker. On the first
 * tracking frame it stores the feature points, notifies the Android manager and takes a head
 * image. When GetUserOtherInfoFun later supplies a face type, SaveUser fills in missing values,
 * retrying or using fallbacks, and sends all seven to the SQL manager.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// User info manager.  获取客户设备信息
/// 功能：                1.获取客户唯一ID 标识（IMEI）
///                       2.获取客户设备系统版本
///                       3.获取客户设备型号版本
///                       4.获取客户设备脸型
/// </summary>
public class UserInfoManager : MonoBehaviour {
    /// <summary>
    /// This is set in Awake, so other scripts can reach it only after this object has awoken; a
    /// later instance replaces it.
    /// </summary>
    public static UserInfoManager _instance;                //创建脚本的类对象类型变量
    [SerializeField]
    private  Tracker DalravexTracker;

    [SerializeField]
    private TakingPictureManager TakingPicture;   

    public string UserIMEI;
    string OperatingSystem;                   //操作系统
    string MobilePhoneModels;                 //设备品牌型号
    string ErrorDefaultID = "dalravex";
    Event e;                              
    public bool isDetectionFace = false;      //检测人脸开关
    bool isNotNet = true;


    /// <summary>
    /// These start empty, not null, so the null checks in SaveUser only fire if a tracker call
    /// stored null.
    /// </summary>
    string AbsCoordToAndroid = string.Empty;
    string RelatCoordToAndroid = string.Empty;
    string Tb2DPtsToAndroid = string.Empty;
    string FaceShapeToAndroid = string.Empty;
    /// <summary>
    /// Retry budgets: each missing value is fetched again at most 9 times before a fallback is
    /// used.
    /// </summary>
    int SavaUserIMEINum = 9;
    int SavaUserAbsCoordNum = 9;
    int SavaUserRelatCoordNum = 9;
    int SavaUserTbCoordNum = 9;
    int SavaUserMPMNum = 9;
    int SavaUserOSNum = 9;

	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
        //类对象实例化
        _instance = this;

        //查找并得到Tracker物体并获取组件  
        if (DalravexTracker == null)
        {
            DalravexTracker = GameObject.Find("Tracker").GetComponent<Tracker>();
        }
        //查找TakingPictureManager物体并获取组件
        if (TakingPicture == null)
        {
            TakingPicture = this.gameObject.GetComponent<TakingPictureManager>();
        }
    }

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {

	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            UnityAndroidManager._instance.DealBackspaceEvent();
        }
        // When offline while detecting, the load event is sent once and detection is skipped. The
        // latch re-arms once the network returns or detection is off.
        if (Application.internetReachability == NetworkReachability.NotReachable && isDetectionFace==true)
        {
            if (isNotNet)
            {
                isNotNet = false;
                UnityAndroidManager._instance.GoDealLoadEvent("NotNet");
            }
            return;
        }

        isNotNet = true;
        if (isDetectionFace==true)
        {
            DalravexFaceShapeDetect();
        } 
	}

	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI() {        
        e = Event.current;
        // The test compares the key code's text, so only a key code whose name prints as the
        // digits 10 triggers the enter handler.
        if (e != null && e.keyCode.ToString() != "None" && e.type == EventType.keyDown && e.keyCode.ToString().Equals("10"))
        {
            UnityAndroidManager._instance.DealEnterEvent();    
        }
	}

    //开启面捕获  
    public void DoStartTracker()
    {
        DalravexTracker.StartTracker();
    }

    //关闭面捕获  
    public void DoStopTracker()
    {
        DalravexTracker.StopTracker();
    }




    //重新开始检测
    public void StartDetectionFace() {
        isDetectionFace = true;
    }

	/// <summary>
	/// Panxs the face shape detect.
	/// </summary>
    void DalravexFaceShapeDetect()
    {
        // A TRACKING status stops further detection on the first frame it is seen, so face data and
        // the head image are taken once until StartDetectionFace is called.
        if (DalravexTracker.TrackerStatus == Tracker.TrackerStatuses.TRACKING)
        {
            isDetectionFace = false;
            // These values stay in fields until SaveUser sends them once a face type arrives.
            AbsCoordToAndroid = DalravexTracker.GetFeaturePoints3D();
            RelatCoordToAndroid = DalravexTracker.GetFeaturePoints3DRelative();
            Tb2DPtsToAndroid = DalravexTracker.GetFeaturePoints2D();

			UnityAndroidManager._instance.GoDealFaceInfo(); //试戴容器改变脸部大小
            TakingPicture.GetHeadImage();
        }
    }



    public void GetUserOtherInfoFun(string face_type_str) {
        FaceShapeToAndroid = face_type_str;

        StartCoroutine(SaveUser());

    }

    /// <summary>
    /// Each fetch restarts the coroutine and ends this run, so values are filled one per pass in
    /// field order. For example, if the device model keeps coming back null, nine passes use up
    /// SavaUserMPMNum and the tenth pass reaches the fallback.
    /// </summary>
    IEnumerator SaveUser()
    {
        if (UserIMEI == null && SavaUserIMEINum > 0)
        {
            SavaUserIMEINum--;
            UserIMEI = SystemInfo.deviceUniqueIdentifier;
            StartCoroutine(SaveUser());
            yield break;
        }
        if (AbsCoordToAndroid == null && SavaUserAbsCoordNum > 0)
        {
            SavaUserAbsCoordNum--;
            AbsCoordToAndroid = DalravexTracker.GetFeaturePoints3D();
            StartCoroutine(SaveUser());
            yield break;
        }


        if (RelatCoordToAndroid == null && SavaUserRelatCoordNum > 0)
        {
            SavaUserRelatCoordNum--;
            RelatCoordToAndroid = DalravexTracker.GetFeaturePoints3DRelative();
            StartCoroutine(SaveUser());
            yield break;
        }

        if (Tb2DPtsToAndroid == null && SavaUserTbCoordNum > 0)
        {
            SavaUserTbCoordNum--;
            Tb2DPtsToAndroid = DalravexTracker.GetFeaturePoints2D();
            StartCoroutine(SaveUser());
            yield break;
        }
        // A null face type is replaced here; an empty one is caught near the end.
        if (FaceShapeToAndroid == null)
        {
            FaceShapeToAndroid = "Access to information error";
        }



        if (MobilePhoneModels == null && SavaUserMPMNum > 0)
        {
            SavaUserMPMNum--;
            MobilePhoneModels = SystemInfo.deviceModel;
            StartCoroutine(SaveUser());
            yield break;
        }
        if (OperatingSystem == null && SavaUserOSNum > 0)
        {
            SavaUserOSNum--;
            OperatingSystem = SystemInfo.operatingSystem;
            StartCoroutine(SaveUser());
            yield break;
        }
        // Once the ID budget is spent, a stored UserIMEI preference is used if there is one.
        // Otherwise an ID is built from the default prefix, the local time and a random six-digit
        // number.
        if (SavaUserIMEINum <= 0 && UserIMEI == null)
        {
            if (PlayerPrefs.GetString("UserIMEI") == string.Empty)
            {
                ErrorDefaultID += GetLocalTime() + UnityEngine.Random.Range(100000, 1000000).ToString();
                UserIMEI = ErrorDefaultID;
            }
            else
            {
                UserIMEI = PlayerPrefs.GetString("UserIMEI");
            }
        }
        
        if (SavaUserAbsCoordNum <= 0 && AbsCoordToAndroid == null)
        {
            AbsCoordToAndroid = "0";
        }

        if (SavaUserRelatCoordNum <= 0 && RelatCoordToAndroid == null)
        {
            RelatCoordToAndroid = "0";
        }

        if (SavaUserTbCoordNum <= 0 && Tb2DPtsToAndroid == null)
        {
            Tb2DPtsToAndroid = "0";
        }

        if (SavaUserMPMNum <= 0 && MobilePhoneModels == null)
        {
            MobilePhoneModels = "Get value for failure";
        }

        if (SavaUserOSNum <= 0 && OperatingSystem == null)
        {
            OperatingSystem = "Get value for failure";
        }
        if (FaceShapeToAndroid == string.Empty)
        {
            FaceShapeToAndroid = "Access to information error";
        } 
        SaveUserFun( UserIMEI, AbsCoordToAndroid, RelatCoordToAndroid, Tb2DPtsToAndroid, FaceShapeToAndroid, MobilePhoneModels, OperatingSystem);
        yield return true;
    }

    /// <summary>
    /// Passes the seven values, in this order, to the SQL manager's instance.
    /// </summary>
    void SaveUserFun(string device_id, string abs_coord, string relat_coord, string td_coord, string face_type, string model, string system)
        {
            UnityForSQL._instance.SQL_UserFun(device_id, abs_coord, relat_coord, td_coord, face_type, model, system);
        }


	/// <summary>
	/// Gets the local time.
	/// </summary>
	/// <returns>The local time.</returns>
	string GetLocalTime()
	{
		// The fields are not zero-padded, so month 3, day 4, hour 5, minute 6 and second 7 add
		// "34567" after the year.
		return DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
	} 
    
}
