using UnityEngine;

public class LabelEvent : MonoBehaviour {
	public AnimationClip clip;
	public Animator label;
	public Animator Ani;
	// Use this for initialization
	void Start () {
		AnimationEvent a = new AnimationEvent ();
		// Event at 99% of the clip so it still fires before the clip's last frame.
		a.time = clip.length * 0.99f;
		a.functionName = "AnimationOver";
		clip.AddEvent(a);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void AnimationOver()
	{
		// Clears the flags that restart the label and main animations so they do not loop.
		label.SetBool ("restart",false);
		label.SetBool("next",false);
		Ani.SetBool("Restart",false);
	}
}
