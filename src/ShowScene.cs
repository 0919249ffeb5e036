/*
 * Runs an opening scene: it places two eye objects, quits on a double press of Escape, ties the
 * camera's field of view to the screen shape, and restarts or ends the opening animation through
 * animator flags.
 */
using UnityEngine;

public class ShowScene : MonoBehaviour {
	public Camera Cam;
	public GameObject Eye_0,Eye_1;
	public AnimationClip clip;
	public UILabel text;
	int backCount;
	float waitTime;
	bool canCalculate;
	public Animator label;
	public Animator Ani;
	public GameObject tips;
	float rootHeight = 1920;
	float rootWight = 1080;
	float currentHeight = 1920;
	float currentWight = 1080;
	// Use this for initialization
	void Start () {
		Eye_0.transform.localPosition = new Vector3(0.00222f, 0.000438f, -0.044f);
		Eye_1.transform.localPosition = new Vector3(0.00222f,0.000438f,0.045f);

		Eye_0.transform.localRotation = new Quaternion(0,0,10,0);
		Eye_1.transform.localRotation = new Quaternion(0,0,10,0);
		AnimationEvent a = new AnimationEvent ();
		// The event fires at 99% of the clip's length and calls AnimationOver on this object,
		// which clears Restart.
		a.time = clip.length * 0.99f;

		// ---调用退出播放方法
		a.functionName = "AnimationOver";
		clip.AddEvent(a);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			backCount ++;
			if(backCount >= 2)
			{
				Application.Quit();
			}
			// A first press opens a 1.8 second window. A second press inside it quits; otherwise
			// the count goes back to 0.
			canCalculate = true;
		}

		if(canCalculate)
		{
			waitTime += Time.deltaTime;
			if(waitTime >= 1.8f)
			{
				backCount = 0;
				waitTime = 0;
				canCalculate = false;
			}
		}
		if(Time.frameCount%2 == 0)
		{
			currentWight = Screen.width; 
			currentHeight = Screen.height; 
			
			// This gives 60 degrees on a 1080 by 1920 portrait screen. A 1920 by 1080 screen gives
			// 0.5625 × 60 × 0.5625, about 19.
			Cam.fieldOfView =   rootWight / rootHeight  * 60f * ( currentHeight / currentWight);
		}
		
	}


	//-----调用场景开场动画加载
	public void ReStartAni()
	{
		gameObject.GetComponent<AudioSource>().Stop();
		gameObject.GetComponent<AudioSource>().Play();
		Ani.Play(0);
		Ani.SetBool ("Restart",true);
		label.CrossFade ("Base Layer.New State", 0.01f);
		label.CrossFade("Base Layer.0", 0.01f);
		label.SetBool ("next",true);
	}
	//  -----退出当战动画
	public void AnimationOver()
	{
		 Ani.SetBool("Restart",false);
	}



	public void ShowTips()
	{
		tips.SetActive(true);
	}

	public void loadScene()
	{
		//切换场景-------跳到LoadScene脚本处运行
		Application.LoadLevel("load");
	}
	void showText1()
	{			
		text.gameObject.SetActive(false);		
	}
}
