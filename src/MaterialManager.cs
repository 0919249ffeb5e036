using UnityEngine;

/// <summary>
/// Plain holder of Standard-shader settings; nothing is validated and no property touches a
/// material, so every value is stored as given and applied elsewhere.
/// </summary>
public class MaterialManager
{
	//Standard Materials with Lighting Map and alpha transparency
	private string Shader;
	/// <summary>
	/// Texture, map and colour fields are kept as strings and the scalar amounts as doubles, so any
	/// parsing into Unity types happens where the values are used.
	/// </summary>
	private string RenderingMode;
	private string _MainTex; //Sets as the texture on the Standard shader
	private string _Color; //Sets as the color on the Standard shader
	private string _MetallicGlossMap; //requires a _MetallicGlossMap
	private string _SpecGlossMap; //requires a _SpecGlossMap
	private double _Metallic; //Sets as the Metallic on the Standard shader
	private double _Glossiness; //Sets as the Smoothness on the Standard shader

	private string _SpecColor; //Sets as the Specular
	private string _BumpMap; //Sets as the Normal Map on the Standard shader and requires a normal map
	private double _BumpScale; //Sets as the Normal for the Standard if a Normal Map is used
	private string _ParallaxMap; //Sets as the Height Map if assigned
	private double _Parallax; //Sets as the Height amount if Kay is equal to Height Map, otherwise it does nothing
	private string _OcclusionMap; //Sets as the Occlusion Map if assigned
	private double _OcclusionStrength; //Sets as the Occlusion amount if Kay is equal to Occlusion Map, otherwise it does nothing
	private string _EmissionMap; //Sets as the Emission Map (Alpha) if assigned
	private string _EmissionColor; //Sets as the Emission Color

	private string _DetailMask; //Sets as the Detail Mask if present
	private string _DetailAlbedoMap; //Sets as the Detail Albedp Map if present and it's colors tint the base Albedo Map
	private string _DetailNormalMap; //Sets as the Detail Normal Map if any
	private double _DetailNormalMapScale; //Sets the Bump Scale for the Detail Normal Map
	private double _UVSec; //Refers to using TexCoord1 or TexCoord2

	public MaterialManager ()
	{
	}

	 
	/// <summary>
	/// Each property only reads or writes its field; despite the "Get" prefix all of them are
	/// settable.
	/// </summary>
	public string GetShader {
		get {
			return Shader;
		}
		set {
			Shader = value;
		}
	}


	public string GetRenderingMode {
		get {
			return RenderingMode;
		}
		set {
			RenderingMode = value;
		}
	}

		
	public string GetMainTex {
		get {
			return _MainTex;
		}
		set {
			_MainTex = value;
		}
	}

	public string GetColor {
		get {			
			return _Color;
		}
		set {
			_Color = value;
		}
	}

	public string GetMetallicGlossMap {
		get {
			return _MetallicGlossMap;
		}
		set {
			_MetallicGlossMap = value;
		}
	}


	public string GetSpecGlossMap {
		get {
			return _SpecGlossMap;
		}
		set {
			_SpecGlossMap = value;
		}
	}

	public double GetMetallic {
		get {
			return _Metallic;
		}
		set {
			_Metallic = value;
		}
	}

	public double GetGlossiness {
		get {
			return _Glossiness;
		}
		set {
			_Glossiness = value;
		}
	}

	public string GetSpecColor {
		get {
			return _SpecColor;
		}
		set {
			_SpecColor = value;
		}
	}


	public string GetBumpMap {
		get {
			return _BumpMap;
		}
		set {
			_BumpMap = value;
		}
	}

	public double GetBumpScale {
		get {
			return _BumpScale;
		}
		set {
			_BumpScale = value;
		}
	}

	public string GetParallaxMap {
		get {
			return _ParallaxMap;
		}
		set {
			_ParallaxMap = value;
		}
	}


	public double GetParallax {
		get {
			return _Parallax;
		}
		set {
			_Parallax = value;
		}
	}

	public string GetOcclusionMap {
		get {
			return _OcclusionMap;
		}
		set {
			_OcclusionMap = value;
		}
	}

	public double GetOcclusionStrength {
		get {
			return _OcclusionStrength;
		}
		set {
			_OcclusionStrength = value;
		}
	}

	public string GetEmissionMap {
		get {
			return _EmissionMap;
		}
		set {
			_EmissionMap = value;
		}
	}

	public string GetEmissionColor {
		get {
			return _EmissionColor;
		}
		set {
			_EmissionColor = value;
		}
	}

	//Optional
	public string GetDetailMask {
		get {
			return _DetailMask;
		}
		set {
			_DetailMask = value;
		}
	}

	public string GetDetailAlbedoMap {
		get {
			return _DetailAlbedoMap;
		}
		set {
			_DetailAlbedoMap = value;
		}
	}

	public string GetDetailNormalMap {
		get {
			return _DetailNormalMap;
		}
		set {
			_DetailNormalMap = value;
		}
	}

	public double GetDetailNormalMapScale {
		get {
			return _DetailNormalMapScale;
		}
		set {
			_DetailNormalMapScale = value;
		}
	}

	/// <summary>
	/// Stored as a double although it selects between two UV sets, so callers decide how fractional
	/// values map to a set.
	/// </summary>
	public double GetUVSec {
		get { 
			return _UVSec;
		}
		set {
			_UVSec = value;
		}
	}
	
	
}
