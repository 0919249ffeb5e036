/*
 * Starts asynchronous loading of the "Main" scene at launch but holds activation until readAsync
 * or ReTry releases it while a network connection is present. Start also gets the current Android
 * activity through UnityPlayer, resets two PlayerPrefs values and calls isScanQR on that activity.
 */
using UnityEngine;
using System.Collections;

public class InitMain : MonoBehaviour
{
    AndroidJavaClass jc;
    AndroidJavaObject jo;
    public GameObject NotNet;

    AsyncOperation async;
    bool isReadAsync;
    // Use this for initialization
    void Start()
    {
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        PlayerPrefs.SetInt("DetectionFaceID", 1);
        PlayerPrefs.SetInt("SceneID", 0);
        jo.Call("isScanQR");
        StartCoroutine(loadScene());

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NotNet.SetActive(true);
        }
    }

    //检测类型回传
    /*
     * 0 不検測
     * 1 円形框
     * 3 四角框
     * 5 多面框
     */
    public void QRScan(string boolparam)
    {
        // The boolparam argument is not read; any call stores 0.
        PlayerPrefs.SetInt("DetectionFaceID", 0);
    }

    //異歩場景
    IEnumerator loadScene()
    {
        float disPlayProgress = 0;
        float toProgress = 0;
        async = Application.LoadLevelAsync("Main");
        // With allowSceneActivation false, Unity stops progress at 0.9, so the loop exits there
        // rather than waiting for 1.
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            toProgress = async.progress * 100;
            // disPlayProgress climbs one unit per frame toward progress × 100, then counts on to
            // 100 after loading.
            while (disPlayProgress < toProgress)
            {
                ++disPlayProgress;
                yield return new WaitForEndOfFrame();
            }
            if (disPlayProgress >= toProgress)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        toProgress = 100;
        while (disPlayProgress < toProgress)
        {
            ++disPlayProgress;
            yield return new WaitForEndOfFrame();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void readAsync()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            NotNet.SetActive(false);
            async.allowSceneActivation = true;
        }
        else
        {
            NotNet.SetActive(true);
            // isReadAsync records a pending activation, so ReTry can release the scene once a
            // connection is back.
            isReadAsync = true;
        }
    }

    public void ReTry()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            NotNet.SetActive(false);
            if (isReadAsync)
            {
                async.allowSceneActivation = true;
            }
        }
    }
}
