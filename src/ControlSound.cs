/*
 * Keeps one tracked model's buttons and animation in step with tracking. Every third frame it
 * scans the renderers held by Users, enables the animation script and button click handlers of
 * each visible one, and remembers the visible one in Cat. When Cat's renderer goes dark it resets
 * that model once; while it is visible, the animator's current state decides whether its buttons
 * are shown or hidden. Start also asks for continuous autofocus at once and every 5 seconds, and
 * reports the screen size to SurfaceUtilities after 1 second.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

public class ControlSound : MonoBehaviour {
	public UIRoot root;
	playanimations Cat_Play;
	Animator CatAni;
	public UserDefinedTargetEventHandler Users;
	public Renderer Cat;
	/// <summary>
	/// This is set true each time a renderer is seen enabled and cleared after the reset below, so
	/// the reset runs once each time the model stops being visible.
	/// </summary>
	bool ExecuteOnce = true;
	// Use this for initialization
	void Start () {
		Users.Init();
		InvokeRepeating ("Focus", 0 ,5);
		StartCoroutine("DelayedAndroidScreenFix");
	}

	IEnumerator DelayedAndroidScreenFix() {
		yield return new WaitForSeconds (1);
		SurfaceUtilities.OnSurfaceChanged(Screen.width, Screen.height);
	}
	// Update is called once per frame
	void Update () {
		root.manualHeight = root.activeHeight;
		// This runs on frames 0, 3, 6 and so on. Each renderer found enabled is stored in Cat, so
		// when several are visible the last one in the list wins.
		if (Time.frameCount % 3 == 0) {

			foreach(Renderer ren in Users.ren)
			{
				if(ren.enabled)
				{
					ren.transform.parent.GetComponent<playanimations>().enabled = true;
					Cat = ren;
					ExecuteOnce = true;
					foreach(UIButton btn in ren.transform.parent.GetComponent<playanimations>()._buttons)
					{
						UIEventListener.Get(btn.gameObject).onClick = ren.transform.parent.GetComponent<playanimations>().ButtonClick;
						
					}
				}else{
					ren.transform.parent.GetComponent<playanimations>().enabled = false;
					
				}
			}
			
			if(Cat.enabled == false)
			{
				if(ExecuteOnce)
				{
					Cat.transform.parent.GetComponent<playanimations>().hideAllButtons();
					ExecuteOnce = false;
					Cat.transform.parent.GetComponent<AudioSource>().Stop();
					CatAni = Cat.transform.parent.GetComponent<Animator>();
					Cat_Play = Cat.transform.parent.GetComponent<playanimations>();
					Cat_Play.DanceCount = 0;
					Cat_Play.chongziCount = 0;
					Cat_Play.XingZouCount = 0;
					Cat_Play.UnHappyCount = 0;
					Cat_Play.caculate = true;
					Cat_Play.timer = 5f;
					
					foreach(string b in Cat_Play.RandAnimation)
					{
						CatAni.SetBool(b , false);
					}
					// i holds the button count. Each button's name is also an animator bool, so
					// every button's bool is cleared.
					for(int i = Cat_Play._buttons.Length , j = 0; j < i ; j ++)
					{
						CatAni.SetBool(Cat_Play._buttons[j].name , false);
					}
					foreach(GameObject obj in Cat_Play.Effect)
					{
						obj.SetActive(false);
					}
				}
			}else{
				AnimatorStateInfo state = Cat.transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				if(state.IsName("Base Layer.New State") || state.IsName("Base Layer.chongzi") || state.IsName("Base Layer.haqie") || state.IsName("Base Layer.gongfu") || state.IsName("Base Layer.dancer") || state.IsName("Base Layer.jiaohuaquanquan") || state.IsName("Base Layer.zhanli"))
				{
					Cat.transform.parent.GetComponent<playanimations>().ShowAllButtons();
				}
				// A state that matches neither list leaves the buttons as they are.
				if(state.IsName("Base Layer.bukaixin") || state.IsName("Base Layer.qiaomen") || state.IsName("Base Layer.xingzou") || state.IsName("Base Layer.shuijiao") || state.IsName("Base Layer.shajiao") || state.IsName("Base Layer.fahuo") || state.IsName("Base Layer.gangnam_style_2") || state.IsName("Base Layer.huanhu") || state.IsName("Base Layer.moduzi") || state.IsName("Base Layer.motou"))
				{
					Cat.transform.parent.GetComponent<playanimations>().hideAllButtons();
				}
			}
			
			
			
			
			
			
		}
		
	}
	void Focus()
	{
		bool result = CameraDevice.Instance.SetFocusMode(
			CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		if (!result)
			CameraDevice.Instance.SetFocusMode(
				CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}
}
