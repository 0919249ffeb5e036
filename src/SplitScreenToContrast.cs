/*
 * Switches between one full-screen view and two stacked views, each drawn by a main camera and a
 * video camera.
 */
using UnityEngine;

public class SplitScreenToContrast : MonoBehaviour {

    public Camera MainCamera01;
    public Camera VideoCamera01;
    private GameObject GlassesModel01;

    public Camera MainCamera02;
    public Camera VideoCamera02;
    public GameObject GlassesModel02;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}


    public void SplitScreenForTrueEvent() {
        // Viewport rects are measured from the bottom left, so y 0.5 with height 0.5 puts the
        // first pair in the top half and the second pair below it.
        MainCamera01.rect=new Rect(0,0.5f,1,0.5f);
        VideoCamera01.rect=new Rect(0,0.5f,1,0.5f);

        MainCamera02.gameObject.SetActive(true);
        VideoCamera02.gameObject.SetActive(true);
        MainCamera02.rect = new Rect(0, 0, 1, 0.5f);
        VideoCamera02.rect = new Rect(0, 0, 1, 0.5f);
        GlassesModel02.gameObject.SetActive(true);
    }


    public void SplitScreenForFalseEvent()
    {
        MainCamera01.rect = new Rect(0, 0, 1, 1);
        VideoCamera01.rect = new Rect(0, 0, 1, 1);

        MainCamera02.gameObject.SetActive(false);
        VideoCamera02.gameObject.SetActive(false);
        GlassesModel02.gameObject.SetActive(false);
    }

}
