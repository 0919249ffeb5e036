/*
 * Drives camera-based face tracking through a native plugin. Start picks a front-facing camera,
 * waits for its first frame, initializes the tracker from the config file and switches it to
 * tracking from supplied frames. Each Update pushes new camera pixels to the plugin and reads back
 * head pose and status. It then moves the ControllableObjects relative to their starting poses,
 * sets the main camera's field of view and binds a texture for the plugin. Pause and resume stop
 * and restart tracking, and the feature-point methods query landmark positions and classify a face
 * shape from them.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class Tracker : MonoBehaviour
{
    /// <summary>
    /// Unzip runs in Awake, before this object's Start reads the config file.
    /// </summary>
    public JarUnzipper Unzipper;

    public static class TrackerStatuses
    {
        public const int TRACKING = 1;
    }

	/// <summary>
	/// These sizes give 768 floats of positions and 512 of texture coordinates, matching the
	/// SizeConst values on _getFaceModel.
	/// </summary>
	public const int MaxVertices = 256;
	public const int MaxTriangles = 256;
	
	#region Unity SDK Interface
	
	[DllImport ("VisageVision")]
	private static extern void _loadVisageVision();
	
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _initTracker(string configuration,int width,int height);
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _startTracker();
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _stopTracker();
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private string _getTrackingResults();
	
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _bindTexture(int texID);
	
	/// <summary>
	/// Update passes the fields of Translation, Rotation and TrackerStatus as out arguments, so one
	/// call refreshes all seven values.
	/// </summary>
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _get3DData(out float tx, out float ty, out float tz, out float rx, out float ry, out float rz, out int status);
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _getCameraInfo(out float focus);
    [DllImport("PanxTrackerUnityPlugin")]
	static extern private bool _getFaceModel(out Int32 vertexNumber,
	[MarshalAs(UnmanagedType.LPArray, SizeConst=768)]
	float[] vertices, out Int32 triangleNumber, [MarshalAs(UnmanagedType.LPArray, SizeConst=768)] Int32[] triangles,
	[MarshalAs(UnmanagedType.LPArray, SizeConst=512)]
	float[] texCoords);
    [DllImport("PanxTrackerUnityPlugin")]
	static extern private bool _isAutoStopped();
	/// <summary>
	/// Switches the plugin to frames handed over by _writeFrame; flip is 1 for a front-facing
	/// camera, else 0.
	/// </summary>
	[DllImport("PanxTrackerUnityPlugin")]
	static extern private void _trackFromImage(int width, int height, int orientation, int flip);

    /// <summary>
    /// Update sends a frame only when the camera delivered a new one.
    /// </summary>
    [DllImport("PanxTrackerUnityPlugin")]
	static extern private void _writeFrame(Color32[] pixelData);
	
    [DllImport("PanxTrackerUnityPlugin")]
    static extern private bool _getFeaturePoints2D(Int32 number,
            Int32[] groups, Int32[] indices,
            float[] positions);
    [DllImport("PanxTrackerUnityPlugin")]
    static extern private bool _getFeaturePoints3D(Int32 number,
            Int32[] groups, Int32[] indices,
            float[] positions);
    [DllImport("PanxTrackerUnityPlugin")]
    public static extern bool _getFeaturePoints3DRelative(Int32 number,
            Int32[] groups, Int32[] indices,
            float[] positions);
	#endregion

    #region Private variables

    public string ConfigFile = "HT - LowPerformance.cfg";
    public string AviFile = "subjectB1-320x240.avi";
    public string ImageFile = "image.jpg";
    /// <summary>
    /// Defaults only: Start sets ImageWidth to the camera texture's height and ImageHeight to its
    /// width.
    /// </summary>
    public int ImageWidth = 288;
    public int ImageHeight = 352;
    /// <summary>
    /// Update replaces both with powers of two when it first creates the texture.
    /// </summary>
    public int TexWidth = 512;
    public int TexHeight = 512;

    private float[] vertices = new float[MaxVertices * 3];
    private Int32[] triangles = new Int32[MaxTriangles * 3];
    private float[] texCoords = new float[MaxVertices * 2];

    private string resultsLabel = String.Empty;
    public GUIStyle labelStyle = new GUIStyle();

    #endregion

    private void Awake()
    {
        Unzipper.Unzip();
    }
    // Use this for initialization
	IEnumerator Start ()
    {
        _loadVisageVision();
        Screen.sleepTimeout = -1;
        warningText.GetComponent<Renderer>().enabled = false;

        Debug.Log(ImageWidth + " " + ImageHeight);

	    Translation = new Vector3(0.0f, 0.0f, 0.0f);
        Rotation = new Vector3(0.0f, 0.0f, 0.0f);

        // Update returns early until this is set at the end of Start, since camTex and camData do
        // not exist yet.
        trackingStarted = false;
        //Check for front camera

        foreach (WebCamDevice d in WebCamTexture.devices)
        {
            if (d.isFrontFacing)
            {
                device = d;
                break;
            }
        }
        camTex = new WebCamTexture(device.name, ImageWidth, ImageHeight, 300);
        camTex.Play ();
        // Until its first frame the camera reports a placeholder size, so the size is read after it.
        while (!camTex.didUpdateThisFrame) yield return null;
		
		// These swapped sizes feed the tracker's initialization and Update's aspect and texture
		// sizes.
		ImageWidth = camTex.height;
		ImageHeight = camTex.width;
		
		InitializeTracker (Application.persistentDataPath + "/" + ConfigFile);
		
		// Start poses are stored so Update can offset them by head motion; the objects stay hidden
		// until a face is tracked.
		startingPositions = new Vector3[ControllableObjects.Length];
        startingRotations = new Vector3[ControllableObjects.Length];
		for (int i = 0; i < ControllableObjects.Length; i++) {
			startingPositions[i] = ControllableObjects[i].transform.position;
			startingRotations[i] = ControllableObjects[i].transform.rotation.eulerAngles;
			ControllableObjects[i].gameObject.SetActive (false);
		}
        orientation = camTex.videoRotationAngle;
        int flip = 0;
        if (device.isFrontFacing)
        {
            flip = 1;
        }
        _trackFromImage(camTex.width, camTex.height, orientation, flip);

		
		// One Color32 per pixel for GetPixels32 in Update; a 640x480 texture needs 307200 entries.
		camData = new Color32[camTex.width * camTex.height];
	    trackingStarted = true;
	    clicked = true;
	}

    void OnGUI()
    {
    }
	#region Private properties

	/// <summary>
	/// Each of StopTracker and StartTracker clears its own flag and sets the other's, so a repeated
	/// call does nothing until the other one runs.
	/// </summary>
	private bool isStopTracker = true;
	private bool isStartTracker = true;
	#endregion

	#region Private methods
	
	private bool InitializeTracker(string config)
	{
		_initTracker(config,ImageWidth,ImageHeight);
	    return true;
	}

    private bool StartTrackingFromCam()
    {
	    _startTracker();    
	    return true;
    }

	#endregion

	#region Public methods
	/// <summary>
	/// Stops the plugin and the camera; trackingStarted stays true, so Update keeps calling the
	/// plugin.
	/// </summary>
	public void StopTracker()
	{
		if (isStopTracker) {
			_stopTracker();
			camTex.Stop();
			clicked = false;
			isStopTracker = false;
			isStartTracker = true;
		}
	}
	
	public void StartTracker()
	{
		if (isStartTracker) {
			// The camera is restarted before its rotation and size are read, and camData is
			// reallocated from them.
			camTex.Play();
			orientation = camTex.videoRotationAngle;
	        int flip = 0;
	        if (device.isFrontFacing)
	        {
	            flip = 1;
	        }
	        _trackFromImage(camTex.width, camTex.height, orientation, flip);
			camData = new Color32[camTex.width * camTex.height];
			trackingStarted = true;
	        clicked = true;
			
			isStartTracker = false;
			isStopTracker = true;
		}
	}
	
	/// <summary>
	/// Pausing stops tracking and the camera; resuming restarts both.
	/// </summary>
	private void OnApplicationPause(bool pasusestatus) {
		if (pasusestatus)
{
StopTracker();
}
		else
		{
			StartTracker();
		}
	}
	#endregion
	#region Public variables
    public int MaxFeatures = 114;

    public bool TrackerActive;

    public Vector3 Translation;
    public Vector3 Rotation;
    public float Focus;

    public int VertexNumber;
    public Vector3[] Vertices;

    public int TriangleNumber;
    public int[] Triangles;

    public Vector2[] TexCoords;

    private MeshFilter meshFilter;
    private Texture2D texture;
    private bool clicked;

    public int TrackerStatus;
    public int DisplayStatus;

	public GameObject warningText;
	
	public WebCamTexture camTex;
	public Color32[] camData;
	public byte[] pixels;
	
	public bool trackingStarted;
	public WebCamDevice device;
	
	public int orientation;
    public Transform[] ControllableObjects;
	private Vector3[] startingPositions;
	private Vector3[] startingRotations;
	public Material CameraViewMaterial;
	
	#endregion
	
	
	// Update is called once per frame
	void Update ()
	{
        // Start sets the tracker up once the camera's first frame has come.
        if (!trackingStarted) return;
        // camData must hold exactly width times height pixels for GetPixels32.
        if (camTex.didUpdateThisFrame)
		{
			camTex.GetPixels32(camData);
			_writeFrame(camData);
		}
				
        // Read every frame, even when no new camera frame arrived.
        _get3DData(out Translation.x, out Translation.y, out Translation.z, out Rotation.x, out Rotation.y, out Rotation.z, out TrackerStatus);
		// Objects follow the head only while the status is nonzero; otherwise they are all
		// deactivated.
		TrackerActive = TrackerStatus != 0;
		
		if (TrackerActive) {
			for (int i = 0; i < ControllableObjects.Length; i++) {
				ControllableObjects[i].gameObject.SetActive(true);
				// Head translation is added to each start position, and head rotation to each
				// start Euler angle.
				ControllableObjects [i].transform.position = startingPositions[i] + Translation;
				ControllableObjects [i].transform.rotation = Quaternion.Euler (startingRotations[i].x + Rotation.x, startingRotations[i].y + Rotation.y, startingRotations[i].z + Rotation.z);
			}
			transform.position = Translation;
			transform.rotation = Quaternion.Euler (Rotation.x, Rotation.y, Rotation.z);
		}
		else
		{
			for (int i = 0; i < ControllableObjects.Length; i++) {
				ControllableObjects[i].gameObject.SetActive(false);
			}
		}
			
        _getCameraInfo(out Focus);

        // The image plane sits at unit distance: portrait keeps half-height 1 and landscape keeps
        // width 1, so 640x480 gives half-height 0.75.
        float aspect = (float)ImageWidth / ImageHeight;
        float halfPlaneHeight = 1.0f;
        float planeWidth = aspect;

        if (ImageWidth > ImageHeight)
        {
            planeWidth = 1.0f;
            halfPlaneHeight = planeWidth / aspect;
        }

        // 114.59156 is 360/π, turning atan's half-angle in radians into the full vertical angle in
        // degrees; half-height 1 and Focus 1 give 90.
        Camera.main.fieldOfView = 114.59156f * Mathf.Atan(halfPlaneHeight / Focus);

        if(texture == null)
        {
			// Rounds each side up to a power of two, e.g. 288 gives log2 8.17, ceiling 9, so 512;
			// this runs only once, while texture is null.
			TexWidth = Convert.ToInt32(Math.Pow(2,Math.Ceiling(Math.Log(ImageWidth)/Math.Log(2))));
		    TexHeight = Convert.ToInt32(Math.Pow(2, Math.Ceiling(Math.Log(ImageHeight) / Math.Log(2))));
            texture = new Texture2D(TexWidth, TexHeight, TextureFormat.RGB24, false);
        }

        // The texture is bound to both materials and to the plugin only while tracking; exceptions
        // are logged, not thrown out of Update.
        if (texture != null && TrackerStatus != 0)
        {
            try
            {
                CameraViewMaterial.SetTexture("_MainTex", texture);
                GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
                _bindTexture(texture.GetNativeTextureID());
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
		
		resultsLabel = _getTrackingResults ();
	}

#region FeaturePoints Methods

    /// <summary>
    /// (group, index) pairs read two at a time; the 166 entries request 83 points.
    /// </summary>
    readonly int[] featureindex = new int[]
    {
        2,1,
        2,2,
        2,3,
        2,4,
        2,5,
        2,6,
        2,7,
        2,8,
        2,9,
        2,10,
        2,11,
        2,12,
        2,13,
        2,14,
        3,1,
        3,2,
        3,3,
        3,4,
        3,5,
        3,6,
        3,7,
        3,8,
        3,9,
        3,10,
        3,11,
        3,12,
        3,13,
        3,14,
        4,1,
        4,2,
        4,3,
        4,4,
        4,5,
        4,6,
        5,1,
        5,2,
        5,3,
        5,4,
        6,1,
        6,2,
        6,3,
        6,4,
        7,1,
        8,1,
        8,2,
        8,3,
        8,4,
        8,5,
        8,6,
        8,7,
        8,8,
        8,9,
        8,10,
        9,1,
        9,2,
        9,3,
        9,4,
        9,5,
        9,6,
        9,7,
        9,8,
        9,9,
        9,10,
        9,11,
        9,12,
        9,13,
        9,14,
        10,1,
        10,2,
        10,3,
        10,4,
        10,5,
        10,6,
        10,7,
        10,8,
        10,9,
        10,10,
        11,1,
        11,2,
        11,3,
        11,4,
        11,5,
        11,6
    };

    /// <summary>
    /// An odd trailing entry is dropped by the integer division; positions get two floats per
    /// point, so 83 pairs return 166 floats.
    /// </summary>
    public float[] GetFeaturePoints2D(int[] points)
    {
        Int32 number = points.Length / 2;
        Int32[] groups = new Int32[number];
        Int32[] indices = new Int32[number];

        for (int i = 0; i < number; i++)
        {
            groups[i] = points[i * 2];
            indices[i] = points[(i * 2) + 1];
        }

        float[] positions = new float[number * 2];

        _getFeaturePoints2D(number, groups, indices, positions);

        return positions;
    }

    /// <summary>
    /// Joins the coordinates of the 83 points into one slash-separated string.
    /// </summary>
    public string GetFeaturePoints2D()
    {
        float[] featurespoints2d = this.GetFeaturePoints2D(featureindex);

        string retVal = this.FloatArrToString(featurespoints2d);

        return retVal;
    }

    public float[] GetFeaturePoints3D(int[] points)
    {
        Int32 number = points.Length / 2;
        Int32[] groups = new Int32[number];
        Int32[] indices = new Int32[number];

        for (int i = 0; i < number; i++)
        {
            groups[i] = points[i * 2];
            indices[i] = points[(i * 2) + 1];
        }

        float[] positions = new float[number * 3];

        _getFeaturePoints3D(number, groups, indices, positions);

        return positions;
    }

    public string GetFeaturePoints3D()
    {
        float[] featurespoints3d = this.GetFeaturePoints3D(featureindex);

        string retVal = this.FloatArrToString(featurespoints3d);

        return retVal;
    }

    public float[] GetFeaturePoints3DRelative(int[] points)
    {
        Int32 number = points.Length / 2;
        Int32[] groups = new Int32[number];
        Int32[] indices = new Int32[number];

        for (int i = 0; i < number; i++)
        {
            groups[i] = points[i * 2];
            indices[i] = points[(i * 2) + 1];
        }

        float[] positions = new float[number * 3];

        _getFeaturePoints3DRelative(number, groups, indices, positions);

        return positions;
    }

    public string GetFeaturePoints3DRelative()
    {
        float[] featurespoints3d = this.GetFeaturePoints3DRelative(featureindex);

        string retVal = this.FloatArrToString(featurespoints3d);

        return retVal;
    }

    /// <summary>
    /// Reads the first 12 points as x,y,z triples, so fewer than 36 floats throws
    /// IndexOutOfRangeException; the spans between points 0 and 6 and between points 2 and 10
    /// decide the shape.
    /// </summary>
    public FaceShape GetFaceShape(float[] featurespoints)
    {
        float[,] points = new float[12, 3];
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                points[i, j] = featurespoints[(i * 3) + j];
            }
        }

        float VerticalDistance = Math.Abs(points[0, 1] - points[6, 1]);
        float HorizontalDistance = Math.Abs(points[2, 0] - points[10, 0]);

        FaceShape retVal = FaceShape.Oval;

        float DistanceMiniDistance = Vector3.Magnitude(new Vector3(points[0, 0] - points[6, 0],
        points[0, 1] - points[6, 1],
        points[0, 2] - points[6, 2]));

        // A vertical span of 3 against a horizontal span of 1.5 gives 2 > 1.5, so Square;
        // otherwise a width above about 91% of the height takes the next branch.
        if (((VerticalDistance * 2) / 3) > HorizontalDistance)
        {
            retVal = FaceShape.Square;
        }
        else if (1.1f * HorizontalDistance > VerticalDistance)
        {
            // When the line from point 4 to point 6 rises under a third of its run (e.g. run 3,
            // rise 0.9) it counts as flat: Square here, Base_Up_Triangle below.
            if (Math.Abs(points[4, 1] - points[6, 1]) < (Math.Abs(points[4, 0] - points[6, 0]) * 0.33))
            {
                retVal = FaceShape.Square;
            }
            else
            {
                retVal = FaceShape.Round;
            }
        }
        else
        {
            if (Math.Abs(points[4, 1] - points[6, 1]) < (Math.Abs(points[4, 0] - points[6, 0]) * 0.33))
            {
                retVal = FaceShape.Base_Up_Triangle;
            }
            else
            {
                // Oval when points 5 and 6 differ in x by more than a fifth of the rise from 4 to
                // 6; otherwise the x span from 11 to 1 picks the triangle.
                if (Math.Abs(points[5, 0] - points[6, 0]) > Math.Abs(points[4, 1] - points[6, 1]) * 0.2f)
                {
                    retVal = FaceShape.Oval;
                }
                else
                {
                    if (Math.Abs(points[11, 0] - points[1, 0]) > Math.Abs(points[10, 1] - points[2, 1]) * 2 / 3)
                    {
                        retVal = FaceShape.Base_Up_Triangle;
                    }
                    else 
                    {
                        retVal = FaceShape.Base_Down_Triangle;
                    }
                }
            }
        }

        return retVal;
    }

#endregion FeaturePoints Methods

    #region Util Methods

    /// <summary>
    /// Every value, the last included, is followed by a slash in current-culture format: {1.5, 2}
    /// gives "1.5/2/", and empty input gives an empty string.
    /// </summary>
    private string FloatArrToString(float[] value)
    {
        string result = String.Empty;

        foreach (var p in value)
        {
            result = result + p + "/";
        }

        return result;
    }

    #endregion Util Methods
}
