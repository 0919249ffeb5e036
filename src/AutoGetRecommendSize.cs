using UnityEngine;

/// <summary>
/// Computes recommended frame sizes once per tracking session and sends them to Android.
/// </summary>
public class AutoGetRecommendSize : MonoBehaviour {

    public Tracker DalravexTracker;

    private bool isTrackStatusForInit = false;

    private bool isTrackStatusForOK = false;

    void Awake() {

        if (DalravexTracker == null) DalravexTracker = GameObject.Find("Tracker").GetComponent<Tracker>();
    }


	// Use this for initialization
	void Start () {
	
	
	}

	// Update is called once per frame
	void Update () {

        // A TRACKING status triggers a single measurement; losing it clears the flag so the next
        // reacquire measures again.
        if (!isTrackStatusForOK && DalravexTracker.TrackerStatus == Tracker.TrackerStatuses.TRACKING)
        {

            getglasses();
        }
        else if (DalravexTracker.TrackerStatus != Tracker.TrackerStatuses.TRACKING) isTrackStatusForOK = false;
    
    }

    void LoseUseResetInit() {

        int[] getIDs = { 11, 1, 11, 2, 10, 10, 10, 8, 2, 14, 2, 12, 2, 1, 2, 11, 2, 13, 10, 7, 10, 9, 11, 3 };
        float[] FPoints = DalravexTracker.GetFeaturePoints3DRelative(getIDs);

    }

    void getglasses() {

        // Feature point IDs are passed in pairs to the tracker for relative 3D positions.
        int[] getIDs = { 3, 5, 3, 6, 3, 11, 3, 7, 10, 10 };
        float[] FPoints = DalravexTracker.GetFeaturePoints3DRelative(getIDs);



        // The first three entries are forwarded as the three recommended sizes.
        int[] sizes = Get_Glasses_Parems.Glasses_params(FPoints);

        //传值
        UnityAndroidManager._instance.SetRecommendSize(sizes[0], sizes[1], sizes[2]);

        isTrackStatusForOK = true;
    }


}
