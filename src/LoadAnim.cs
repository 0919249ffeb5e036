/*
 * Loops a loading animation: CatRunFun swaps the cat sprite between two frames every CatRunSpeed
 * seconds, and LoadRunFun lights one dot per second, then clears all.
 */
using UnityEngine;

public class LoadAnim : MonoBehaviour {

    public UISprite CatBody;

    public float CatRunSpeed = 0.2f;

    public GameObject[] PointArr;



	// Use this for initialization
	void Start () {

        for (int i = 0; i < PointArr.Length; i++)
        {
            PointArr[i].gameObject.SetActive(false);
        }

        InvokeRepeating("CatRunFun", 0f, CatRunSpeed);

        InvokeRepeating("LoadRunFun", 0f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void CatRunFun() {


        if (CatBody.spriteName == "body01") { CatBody.spriteName = "body02"; }
        else { CatBody.spriteName = "body01"; } 
	}

    int runID = 0;
    /// <summary>
    /// With three dots, ticks show dots 0, 1 and 2; on the fourth, runID passes the length, wraps
    /// to 0 and every dot hides.
    /// </summary>
    void LoadRunFun() {
        if (runID < PointArr.Length) { PointArr[runID].gameObject.SetActive(true); }

        runID += 1;
        if (runID > PointArr.Length) { runID = 0; }

        if (runID == 0)
        {

            for (int i = 0; i < PointArr.Length; i++)
            {
                PointArr[i].gameObject.SetActive(false);
            }
        }
    }
}
