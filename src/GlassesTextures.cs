/*
 * Holds the materials for two frames, two legs, the lens and the pad, plus a preview texture. Each
 * is exposed through a get/set property with no logic of its own, so other components can assign
 * and read them.
 */
using UnityEngine;

public class GlassesTextures : MonoBehaviour 
{
    private Texture2D _previewImg;
    private Material _Frame01Material, _Frame02Material;
	private Material _Leg01Matrial,_Leg02Matrial;
	private Material _LensMaterial;
	private Material _PanMaterial;
	
	public Material Frame01Matrial { get { return _Frame01Material; } set { _Frame01Material = value; } }
    public Material Frame02Matrial { get { return _Frame02Material; } set { _Frame02Material = value; } }
    public Material Leg01Matrial { get { return _Leg01Matrial; } set { _Leg01Matrial = value; } }
	public Material Leg02Matrial { get { return _Leg02Matrial; } set { _Leg02Matrial = value; } }
	public Material LensMatrial { get { return _LensMaterial; } set { _LensMaterial = value; } }
	/// <summary>
	/// PadMatrial reads and writes the _PanMaterial field.
	/// </summary>
	public Material PadMatrial { get { return _PanMaterial; } set { _PanMaterial = value; } }
    public Texture2D PreviewImg { get { return _previewImg; } set { _previewImg = value; } }
}
