using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the renderers of the cats under this image target; ControlSound reads them to tell
/// whether Vuforia sees the target.
/// </summary>
public class UserDefinedTargetEventHandler : MonoBehaviour {

    public List<Renderer> ren = new List<Renderer>();

    public void Init() {

        ren.Clear();
        foreach (Renderer item in GetComponentsInChildren<Renderer>(true))
        {
            if (item.transform.parent.GetComponent<playanimations>() != null)
            {
                ren.Add(item);
            }
        }
    }
}
