/*
 * Loads the next scene behind a loading bar. Start reads SceneID and FirstTime from PlayerPrefs:
 * with SceneID 2 the scene comes from a downloaded asset bundle, and otherwise Main is loaded
 * directly. A bundle download fills the bar, then hands the scene name to StartLoadingScenes,
 * which drives the bar from the asynchronous load and activates the scene at 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LoadScene : MonoBehaviour {

	private WWW bundle = null; 	//加载资源的WWW对象
	AsyncOperation async = null;		//异步操作对象
	WWW www = null;

	public UISlider LoadingBar;

	//当前资源版本号，为了保险，可以改变它，它就会读取服务器资源，而不是本地缓存资源，即使是相同的文件名字
	int version = 2;
	//URL地址
	string SceneURL = "http://assets.example/CatAR/";
	//资源列表
	static Dictionary<string, WWW> dictAssetBundleRefs = new Dictionary<string, WWW>();


	// Use this for initialization
	void Start () {
		if( PlayerPrefs.GetInt("SceneID") == 2)
		{
			
			// FirstTime is set to 1 only after a bundle download succeeds, so the show scene is
			// loaded until then and Demo01 afterwards.
			if(PlayerPrefs.GetInt("FirstTime") != 1)
			{
				//这里是加载参数中sceneName参数名字的场景-----启动场景
				StartCoroutine(loadSence("show"));
			}else
			{
				//这里是加载参数中sceneName参数名字的场景-----启动场景
				StartCoroutine(loadSence("Demo01"));
			}
			
		}else
		{
			StartCoroutine(StartLoadingScenes("Main"));
		}

	}
	
	// Update is called once per frame
	void Update () {
	}
	//资源加载协程
	IEnumerator LoadBar(WWW bundle)
	{	
		do{
			yield return new WaitForSeconds(0.7f);
			if(!bundle.isDone && LoadingBar.value < 1.0f)
			{
				float random = UnityEngine.Random.Range(0.0f,0.02f);
				LoadingBar.value += random;
			}
			
		}while(!bundle.isDone && !(LoadingBar.value > 0.99));
		yield break;
	}
	
	
	
	//该协程用于接收一个场景名字并进行资源加载，加载完成后调用LoadScenes协程进入游戏主场景，即加载完成后切换场景
	//资源加载协程---加载动画场景的unity3d文件
	IEnumerator loadSence(string sceneName)
	{
		//如果字典中不存在该场景--就下载这个场景
		if(!dictAssetBundleRefs.ContainsKey(sceneName))
		{
			//通过WWW方法加载当前版本的资源      LoadFromCacheOrDownload-从缓存或下载    
			bundle = WWW.LoadFromCacheOrDownload(SceneURL + sceneName + ".unity3d", version);
			//LoadBar协程 ---控制
			StartCoroutine(LoadBar(bundle));
			//为了避免冲突，先等待 bundle 下载完毕之后在继续执行
			yield return bundle;
			
			//判断资源是否存在错误--如果有错误将加载Main场景
			if(bundle.error != null)              //加载失败--加载动画场景
			{
				// On an error the bundle is not cached and FirstTime is left unchanged, so the
				// next start tries the same download again.
				yield return new WaitForSeconds(0.2f);  
				//调用LoadScenes协程加载动画场景
				StartCoroutine(StartLoadingScenes("Main"));
				yield break;
			}
			
			while(LoadingBar.value < 1.0f)
			{

				yield return new WaitForSeconds(0.3f);
				//让loadingBar的value属性加0.05，该属性为0.0-1.0之间的数，1.0为100%，这样loadingBar滑动条会从0%到100%，实现出进度条效果
				LoadingBar.value += 0.05f;
			}


			//进入isDone加载完成等待状态
			if(bundle.isDone)
			{
				StartCoroutine(StartLoadingScenes(sceneName));
			}
			
			//如果不存在则添加
			dictAssetBundleRefs.Add(sceneName,bundle);
			//加载完成设置值为1
			PlayerPrefs.SetInt("FirstTime",1);
		}else //如果这个场景存在
		{
			//则执行当前字典中的参数sencename资源文件 并存放在www中
			dictAssetBundleRefs.TryGetValue(sceneName,out www);
			if(www != null)
			{
				//这里是加载参数中sceneName参数名字的场景-----启动场景
				StartCoroutine(StartLoadingScenes(sceneName));
			}
		}
		
		
		
		
		
	}
	/// <summary>
	/// Adds 0.01 to the bar on each call, except once the load is done or the bar is exactly 1.
	/// </summary>
	void StartIsPercentage()
	{
		if(async.isDone)
		{
		}else
		{
			if(LoadingBar.value == 1.0f)
			{
			}else
			{
				LoadingBar.value += 0.01f;
			}
		}
	}
	IEnumerator StartLoadingScenes(string scenes)
	{
		LoadingBar.value = 0;
		float disPlayProgress = 0.0f;
		float toProgress = 0.0f;
		async = Application.LoadLevelAsync(scenes);
		// While activation is held back, the reported progress stops at 0.9, so the first loop
		// ends there.
		async.allowSceneActivation = false;
		while (async.progress < 0.9f)
		{
			toProgress = async.progress * 100;
			// Moves the shown percentage one step per frame toward the real one. At progress 0.9
			// the target is 90, so 90 steps raise the bar to about 0.9, and the final loop's 10
			// further steps bring it to about 1.0.
			while (disPlayProgress < toProgress)
			{
				++disPlayProgress;
				StartIsPercentage();
				yield return new WaitForEndOfFrame();
			}
			yield return null;
		}
		toProgress = 100;
		while (disPlayProgress < toProgress)
		{
			++disPlayProgress;
			StartIsPercentage();
			yield return new WaitForEndOfFrame();
		}
		async.allowSceneActivation = true;
	}


}
