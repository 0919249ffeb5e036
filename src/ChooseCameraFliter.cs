/*
 * Holds a list of filter components and caches the main camera's Camera component when it starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseCameraFliter : MonoBehaviour
{
    public List<MonoBehaviour> CameraFilter=new List<MonoBehaviour>();

    private Camera maincamera;
    // Use this for initialization
    void Start()
    {
        maincamera= Camera.main.GetComponent<Camera>();
    }

    void OnGUI(){
    }
}
