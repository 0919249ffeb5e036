/*
 * Holds data for one glasses object: its name, material names, textures and a nested material
 * lookup, with no behavior of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlassesJsonManager : MonoBehaviour {

    public string glassesName = string.Empty;

    public string[] materialNameArray = new string[]{};

    public Texture[] materialTextureArray;

    public Dictionary<string, Dictionary<string, MaterialManager>> materialDataDictionary = new Dictionary<string, Dictionary<string, MaterialManager>>();


    void Start() {

    }



	void Update () {
		
	}
}
