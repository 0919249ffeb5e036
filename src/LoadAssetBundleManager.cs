/*
 * Downloads a named asset bundle (or reuses a cached copy), clones its one model into two parents
 * and rebuilds the model's materials from JSON stored in the same bundle. GetResourcesFun checks
 * its inputs and starts LoadResourcesFun as a separate coroutine. LoadResourcesFun sorts the
 * bundle's assets and sets up both clones. It parses the JSON into per-material-set dictionaries
 * on each clone's GlassesJsonManager, then calls SetMaterialFun for each clone. SetMaterialFun
 * starts LoadMaterialsFun, which builds a Material for each renderer entry and sets the clone's
 * visibility. Both clones share the same texture array and parsed dictionaries, and
 * GlassesListManager._instance receives the clones and the chosen names.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

public class LoadAssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Base address for bundles. It is used as part of a format string, so the bundle file becomes
    /// LoadURL followed by the name and ".assetbundle".
    /// </summary>
    [SerializeField]
    private string LoadURL = "http://assets.example/LoadAssetBundle/";
    /// <summary>
    /// Parent for the first ("original") clone. LoadResourcesFun stops at once if it is null.
    /// </summary>
    public GameObject ParentAddChild01;
    /// <summary>
    /// Parent for the second ("contrast") clone. SetMaterialFun and LoadMaterialsFun also compare a
    /// parent against this field to tell the contrast clone from the original one.
    /// </summary>
    public GameObject ParentAddChild02;
    /// <summary>
    /// Material given to any child transform named "occluder_mask" in either clone.
    /// </summary>
    [SerializeField]
    private Material occluder_mask;
    /// <summary>
    /// Layer name applied to every transform of the first clone through LayerMask.NameToLayer.
    /// </summary>
    public string TheAddChildLayer01="Camera 01";
    public string TheAddChildLayer02="Camera 02";
    /// <summary>
    /// Shader lookup table for LoadMaterialsFun. It needs at least four entries, because a name
    /// equal to entry 2 is swapped for entry 0 and a name equal to entry 3 is swapped for entry 1
    /// before matching.
    /// </summary>
    public Shader[] ShaderArray=new Shader[0];
    
    #region static parameter
    static Dictionary<string, int> resultCodeDictionary;
    #endregion

    void Start () {

	}
	
	void Update () {
	    

	}

	#region LoadResourcesFun
	/// <summary>
	/// Public entry point. It stops without loading when the URL or the name is an empty string,
	/// and treats version 0 as version 1. It then hands off to a separate coroutine, so a caller
	/// that yields on this one resumes after one step, not after the download.
	/// </summary>
	public IEnumerator GetResourcesFun(string LoadName,int theVersion,bool O_isShow,bool C_isShow,bool isContrast=false)
	{
        if (LoadURL==string.Empty)
        {
            yield break;
        }
        if (LoadName==string.Empty)
        {
            yield break;
        }
        // The version is the cache key for LoadFromCacheOrDownload. Mapping 0 to 1 means a call
        // with 0 and a call with 1 share the same cached copy.
        if(theVersion==0)
        {
            theVersion=1;
        }
        SetResourcesFun(LoadName,theVersion,O_isShow,C_isShow,isContrast);

        yield return true;
	}

    private void SetResourcesFun(string LoadName,int theVersion,bool O_isShow,bool C_isShow,bool isContrast)
    {
		// Runs the loader as its own coroutine on this MonoBehaviour, independent of the caller's
		// enumerator.
		StartCoroutine(LoadResourcesFun(LoadName,theVersion,O_isShow,C_isShow,isContrast));
    }

    /// <summary>
    /// Loads the bundle and sets up both clones. The order is: download, sort assets, build clone
    /// 1, wait a frame, build clone 2, wait a frame, parse JSON, apply the first material set to
    /// each clone, unload the bundle, notify the UI. It needs both parents to be set.
    /// </summary>
    public IEnumerator LoadResourcesFun(string LoadName,int theVersion,bool O_isShow,bool C_isShow,bool isContrast)
    {
        if(ParentAddChild01==null)
        {
            yield break;
        }
        if(ParentAddChild02==null)
        {
            yield break;
        }
        // Example: LoadName "frameA" gives the URL LoadURL + "frameA.assetbundle".
        string url=string.Format(LoadURL+"{0}.assetbundle",LoadName);

		// Sends "YES" before the download, "NULL" on a download error and "NO" on success to the
		// Android bridge.
		UnityAndroidManager._instance.GoDealLoadEvent("YES");
		// theVersion decides whether a cached copy can be reused instead of downloading again.
		WWW www = WWW.LoadFromCacheOrDownload (url, theVersion);
		yield return www;
		if (www.error != null) 
		{
			UnityAndroidManager._instance.GoDealLoadEvent("NULL");
			yield break;
		} 

		UnityAndroidManager._instance.GoDealLoadEvent("NO");
		UnityEngine.Object[] objAllAsset = www.assetBundle.LoadAllAssets();

		GameObject _mainAsset = null;
		TextAsset _jsonAsset = null;
        Texture[] materialTextureArray=null;
        int TextureNumber=0;
        int TextureNumberTag=0;

        // First pass counts textures so the array can be sized exactly. With no textures the array
        // stays null, and the clones keep whatever texture array they already had.
        foreach(UnityEngine.Object Textureitem in objAllAsset)
        {
            if((Textureitem as Texture)!=null)
            {
                TextureNumber++;
            }       
        }

        if(TextureNumber!=0)
        {
            materialTextureArray= new Texture[TextureNumber];
        }

        // Second pass sorts assets by type. If there are several GameObjects or TextAssets, the
        // last one in the list wins.
        for(int i = 0; i < objAllAsset.Length; i++)
        {

            if(objAllAsset[i] as GameObject != null)
            {
                _mainAsset=objAllAsset[i] as GameObject;
            }
            
            if(objAllAsset[i] as TextAsset != null)
            {
                _jsonAsset=objAllAsset[i] as TextAsset;
            }
            
            // Textures are stored in bundle order. The clamp keeps the index inside the array.
            // Example with 3 textures: after the second, the tag is 2, which is at least 3-1, so
            // it is set to 2. The third texture then goes to index 2, and the tag is clamped back
            // to 2.
            if(objAllAsset[i] as Texture != null)
            {
                materialTextureArray[TextureNumberTag]=objAllAsset[i] as Texture;
                TextureNumberTag++;

                if(TextureNumberTag>=TextureNumber-1)
                {
                    TextureNumberTag=TextureNumber-1;
                }
            }           
        }

		// Both a model and a JSON text are required. Unload(false) releases the bundle while
		// keeping the assets already loaded.
		if(_mainAsset==null||_jsonAsset==null)
		{
            www.assetBundle.Unload(false);
            yield break;
		}

		// First clone. Its layer, occluder material, data component and transform are set before
		// it is shown or hidden.
		GameObject obj01 = Instantiate(_mainAsset) as GameObject;
		obj01.transform.parent=ParentAddChild01.transform;

		Transform [] objArr01= obj01.transform.GetComponentsInChildren<Transform>();
		if(objArr01!=null)
		{
			for(int i=0;i<objArr01.Length;i++)
			{
				objArr01[i].gameObject.layer=LayerMask.NameToLayer(TheAddChildLayer01);
                // A child named exactly "occluder_mask" must carry a MeshRenderer, or GetComponent
                // returns null and the assignment throws.
                if(objArr01[i].name=="occluder_mask")
                {
                    objArr01[i].GetComponent<MeshRenderer>().material=occluder_mask;
                }
			}
		}

		// Both clones get the same texture array instance, so replacing one element affects both.
		GlassesJsonManager gjm01=obj01.AddComponent<GlassesJsonManager>();// you can update glasses data
        if(materialTextureArray!=null)
        {
            gjm01.materialTextureArray=materialTextureArray;
        }

		GlassesListManager._instance.OriginalGlassesList.Add(obj01);

		obj01.transform.localPosition = Vector3.zero;
		obj01.transform.localRotation = Quaternion.identity;
		// Local scale is fixed at 10 after reparenting, with position and rotation reset to the
		// parent's origin.
		obj01.transform.localScale=new Vector3(10.0f, 10.0f, 10.0f);

        if(O_isShow)
        {
            // OriginalTry is recorded only when the original clone is to be shown.
            GlassesListManager._instance.OriginalTry=obj01.gameObject;
        }

		// This visibility is provisional. LoadMaterialsFun sets it again after the materials are
		// applied.
		obj01.gameObject.SetActive(O_isShow);
		
		// Yielding a plain object makes Unity resume this coroutine on the next frame, so the two
		// instantiations happen on different frames.
		yield return obj01;

		// Second clone, set up like the first but on ParentAddChild02 and TheAddChildLayer02. Its
		// visibility is only set at the end of LoadMaterialsFun.
		GameObject obj02 = Instantiate(_mainAsset) as GameObject;
		obj02.transform.parent=ParentAddChild02.transform;
		
		Transform [] objArr02= obj02.transform.GetComponentsInChildren<Transform>();
		if(objArr02!=null)
		{
			for(int i=0;i<objArr02.Length;i++)
			{
				objArr02[i].gameObject.layer=LayerMask.NameToLayer(TheAddChildLayer02);
                if(objArr02[i].name=="occluder_mask")
                {
                    objArr02[i].GetComponent<MeshRenderer>().material=occluder_mask;
                }
			}
		}
		
			GlassesJsonManager gjm02=obj02.AddComponent<GlassesJsonManager>();
            if(materialTextureArray!=null)
            {
                gjm02.materialTextureArray=materialTextureArray;
            }

			// The contrast clone goes to ContrastGlassesList, and ContrastTry is recorded only
			// when C_isShow is true.
			GlassesListManager._instance.ContrastGlassesList.Add(obj02);

			obj02.transform.localPosition = Vector3.zero;
			obj02.transform.localRotation = Quaternion.identity;
			obj02.transform.localScale=new Vector3(10.0f, 10.0f, 10.0f);
            
            if(C_isShow)
            {
                GlassesListManager._instance.ContrastTry=obj02.gameObject;
            }
		
		yield return obj02;

        // The text asset holds JSON documents separated by '|'. The first holds "glassesName", and
        // each later one holds a material set with "materialName" and "materialArray".
        string jsonData=_jsonAsset.text;
		string[] jsonArray=jsonData.Split('|');
        JsonData glassesJsonData=JsonMapper.ToObject(jsonArray[0]);
        gjm01.glassesName=(string)glassesJsonData["glassesName"];
        gjm02.glassesName=(string)glassesJsonData["glassesName"];
        

        // One entry per segment after the first. For example "G|M1|M2" gives two material sets.
        JsonData[] materialJsonData=new JsonData[jsonArray.Length-1]; 
        for(int i=1;i<jsonArray.Length;i++)
        {
            materialJsonData[i-1]=JsonMapper.ToObject(jsonArray[i]);
        }

        foreach(JsonData jitem in materialJsonData)
        {
            // A new dictionary per material set, keyed by mesh renderer name. The same instance is
            // stored on both clones.
            Dictionary<string,MaterialManager> materialDictionary=new Dictionary<string,MaterialManager>();

            string materialName=(string)jitem["materialName"];

            Debug.Log(materialName);

            // Appends the set's name to each clone's name list. Index 0 of that list becomes the
            // material set applied first.
            materialNameArray(gjm01,materialName);
            materialNameArray(gjm02,materialName);

            JsonData materialArray=jitem["materialArray"];
            for(int i=0;i<materialArray.Count;i++)
            {
                 MaterialManager materialManager=new MaterialManager();
                
                // Each array element is an object with one key of the form "%name%". For example
                // {"%Lens%":[...]} splits on '%' into ["{\"", "Lens", "\":[...]"], so material[1]
                // is "Lens" and the lookup key is "%Lens%".
                string materialItem=materialArray[i].ToJson();
                string[] material=materialItem.Split('%');
                JsonData jdMaterial=JsonMapper.ToObject(materialItem);
                JsonData materialData=jdMaterial["%"+material[1]+"%"];

                // Only the first element of the property array is read. LitJson's string and
                // double casts throw if a node has another JSON type, so numbers here must be
                // written as reals, for example 0.0 rather than 0.
                string ShaderName=(string)materialData[0]["Shader"];
                materialManager.GetShader=ShaderName;

                string RenderingMode=(string)materialData[0]["RenderingMode"];
                materialManager.GetRenderingMode=RenderingMode;
            

                string _MainTex=(string)materialData[0]["_MainTex"];
                materialManager.GetMainTex=_MainTex;
                string _Color=(string)materialData[0]["_Color"];
                materialManager.GetColor=_Color;
                
                
				string _MetallicGlossMap=string.Empty;
                string _SpecGlossMap=string.Empty;
				
				// A missing "_MetallicGlossMap" key, or a value that is not a string, is caught
				// and stored as an empty string. The text "null" instead means no map, and then
				// _Metallic and _Glossiness are read as numbers.
				try
				{
					_MetallicGlossMap=(string)materialData[0]["_MetallicGlossMap"];
					materialManager.GetMetallicGlossMap=_MetallicGlossMap;

					if(_MetallicGlossMap=="null")// M/R null
					{
						double _Metallic=(double)materialData[0]["_Metallic"];
						materialManager.GetMetallic=_Metallic;
						double _Glossiness=(double)materialData[0]["_Glossiness"];;
						materialManager.GetGlossiness=_Glossiness;
					}
				}
				catch(Exception e)
				{
					_MetallicGlossMap=string.Empty;
					materialManager.GetMetallicGlossMap=_MetallicGlossMap;
				}
				
				// Same handling for the specular setup. When both blocks read a glossiness, the
				// specular value is stored last and wins.
				try
				{
					_SpecGlossMap=(string)materialData[0]["_SpecGlossMap"];
					materialManager.GetSpecGlossMap=_SpecGlossMap;
					
					if(_SpecGlossMap=="null")
					{
						string _SpecColor=(string)materialData[0]["_SpecColor"];
						materialManager.GetSpecColor=_SpecColor;
						double _Glossiness=(double)materialData[0]["_Glossiness"];
						materialManager.GetGlossiness=_Glossiness;
					}
				}
				catch(Exception e)
				{
					_SpecGlossMap=string.Empty;
					materialManager.GetSpecGlossMap=_SpecGlossMap;
				}

                string _BumpMap=(string)materialData[0]["_BumpMap"];
                materialManager.GetBumpMap=_BumpMap;
                // The text "null" marks an absent map. The matching strength or scale value is
                // read only when a map name is given, so it may be missing otherwise.
                if(_BumpMap!="null")
                {
                   double _BumpScale=(double)materialData[0]["_BumpScale"];
                   materialManager.GetBumpScale=_BumpScale;
                }

                string _ParallaxMap=(string)materialData[0]["_ParallaxMap"];
                materialManager.GetParallaxMap=_ParallaxMap;
               if(_ParallaxMap!="null")
                {
                    double _Parallax=(double)materialData[0]["_Parallax"];
                    materialManager.GetParallax=_Parallax;
                }

                string _OcclusionMap=(string)materialData[0]["_OcclusionMap"];
                materialManager.GetOcclusionMap=_OcclusionMap;
              if(_OcclusionMap!="null")
                {
                    double _OcclusionStrength=(double)materialData[0]["_OcclusionStrength"];
                    materialManager.GetOcclusionStrength=_OcclusionStrength;
                }

                // Emission and detail fields are read unconditionally, so each material entry must
                // contain all of them.
                string _EmissionMap=(string)materialData[0]["_EmissionMap"];
                materialManager.GetEmissionMap=_EmissionMap;
                string _EmissionColor=(string)materialData[0]["_EmissionColor"];
                materialManager.GetEmissionColor=_EmissionColor;
                

                string _DetailMask=(string)materialData[0]["_DetailMask"];
                materialManager.GetDetailMask=_DetailMask;
                string _DetailAlbedoMap=(string)materialData[0]["_DetailAlbedoMap"];
                materialManager.GetDetailAlbedoMap=_DetailAlbedoMap;
                string _DetailNormalMap=(string)materialData[0]["_DetailNormalMap"];
                materialManager.GetDetailNormalMap=_DetailNormalMap;
                double _DetailNormalMapScale=(double)materialData[0]["_DetailNormalMapScale"];
                materialManager.GetDetailNormalMapScale=_DetailNormalMapScale;
                double _UVSec=(double)materialData[0]["_UVSec"];
                materialManager.GetUVSec=_UVSec;

                // Dictionary.Add throws on a duplicate key, so renderer names must be unique
                // within one material set.
                materialDictionary.Add(material[1],materialManager);
            }
            // Material set names must be unique across segments, or Add throws.
            gjm01.materialDataDictionary.Add(materialName,materialDictionary);
            gjm02.materialDataDictionary.Add(materialName,materialDictionary);
        }
		
        
        // Applies the first material set to each clone. The clone's own show flag is passed as
        // isGetMaterialName, so the name is recorded only for a visible clone.
        SetMaterialFun(obj01,ParentAddChild01,O_isShow,gjm01.materialNameArray[0],O_isShow,C_isShow);
        SetMaterialFun(obj02,ParentAddChild02,C_isShow,gjm02.materialNameArray[0],O_isShow,C_isShow);

        // Unload(false) keeps the instantiated clones and the textures they use alive.
        www.assetBundle.Unload(false);

        // In contrast mode, the list manager is told which of the two views are shown.
        if(isContrast)
        {
            if(O_isShow)
            {
                GlassesListManager._instance.MaterialUINumFun("O_isShow");
            }

            if(C_isShow)
            {
                GlassesListManager._instance.MaterialUINumFun("C_isShow");
            }
        }
    }

    /// <summary>
    /// Checks its inputs and records the chosen material name on the list manager when asked. The
    /// original or contrast slot is chosen by comparing ParentAddChild with ParentAddChild02. It
    /// then starts LoadMaterialsFun to rebuild the materials.
    /// </summary>
    public void SetMaterialFun(GameObject tryGlasses,GameObject ParentAddChild,bool isGetMaterialName,string materialName,bool O_isShow,bool C_isShow)
    {
        if(tryGlasses==null)
        {
            return;
        }

        if(materialName==null)
        {
            return;
        }

        if(isGetMaterialName)
        {
            if(ParentAddChild==ParentAddChild02)
            {
                GlassesListManager._instance.ContrastTryMaterialName=materialName;
            }
            else
            {
                GlassesListManager._instance.OriginalTryMaterialName=materialName;
            }
        }

        // The material work runs as a separate coroutine, so this method returns before any
        // material is applied.
        StartCoroutine(LoadMaterialsFun(tryGlasses,materialName,ParentAddChild,O_isShow,C_isShow));
    }

    /// <summary>
    /// Finds the material set called materialName on the clone's GlassesJsonManager and builds one
    /// Material for each renderer entry. It assigns that Material to the first MeshRenderer with
    /// the same name, then shows or hides the clone by its parent. If no set matches, only the
    /// visibility changes.
    /// </summary>
    private IEnumerator LoadMaterialsFun(GameObject glassesObject,string materialName,GameObject ParentAddChild,bool O_isShow,bool C_isShow)
    {        
        // Expects the GlassesJsonManager added by LoadResourcesFun.
        GlassesJsonManager GJM=glassesObject.gameObject.GetComponent<GlassesJsonManager>();
        MeshRenderer[] meshRendererArray=glassesObject.gameObject.GetComponentsInChildren<MeshRenderer>();
        Dictionary<string,MaterialManager> materialDictionary=null;
        Shader shader=null;
        foreach(KeyValuePair<string,Dictionary<string,MaterialManager>>kvp in GJM.materialDataDictionary)
        {

            if(kvp.Key==materialName)
            {
                materialDictionary=kvp.Value;

                foreach(KeyValuePair<string,MaterialManager> k in materialDictionary)
                {
                    // Reset for each entry, so an entry whose shader is not found is skipped
                    // instead of reusing the previous entry's shader.
                    shader=null;
                    string materialItemKey= k.Key;
                    MaterialManager materialItemValue=k.Value;
                

                    // Example with ShaderArray [A,B,C,D]: an entry naming C becomes A and matches
                    // at i=0, and one naming D becomes B and matches at i=1. A name not in the
                    // table leaves shader null, and no material is made for that entry.
                    for(int i=0;i<ShaderArray.Length;i++)
                    {
                        string ShaderName=materialItemValue.GetShader;
                        if(ShaderName==ShaderArray[2].name)
                        {
                            ShaderName=ShaderArray[0].name;
                        
                        }
                        else if(ShaderName==ShaderArray[3].name)
                        {
                            ShaderName=ShaderArray[1].name;
                        
                        }

                        if(ShaderName==ShaderArray[i].name)
                        {
                            shader=ShaderArray[i];
                            break;
                        }
                    }                
                    if(shader!=null)
                    {
	                    // A new Material is created per entry, even when no renderer has the
	                    // entry's name.
	                    Material material=new Material(shader);

	                    for(int i=0;i<meshRendererArray.Length;i++)
	                    {
	                        string RenderingMode=k.Value.GetRenderingMode;

	                        // Maps the render mode text to the Standard shader's blend state:
	                        // _Mode 0, 1 or 3, source and destination blend, depth write, alpha
	                        // keywords and render queue. A queue of -1 uses the shader's own
	                        // queue. Unknown text falls back to the Opaque settings.
	                        switch(RenderingMode)
	                            {
	                                case "Opaque":
	                                    material.SetFloat("_Mode", 0.0f);
	                                    material.SetOverrideTag("RenderType","Opaque");
	                                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
	                                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
	                                    material.SetInt("_ZWrite", 1);
	                                    material.DisableKeyword("_ALPHATEST_ON");
	                                    material.DisableKeyword("_ALPHABLEND_ON");
	                                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
	                                    material.renderQueue= -1;
	                                    break;
	                                case "TransparentCutout":
	                                    material.SetFloat("_Mode", 1.0f);
	                                    material.SetOverrideTag("RenderType","TransparentCutout");
	                                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
	                                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
	                                    material.SetInt("_ZWrite", 1);
	                                    material.EnableKeyword("_ALPHATEST_ON");
	                                    material.DisableKeyword("_ALPHABLEND_ON");
	                                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
	                                    material.renderQueue=2450;
	                                    break;
	                                case "Transparent":
	                                    material.SetFloat("_Mode", 3.0f);
	                                    material.SetOverrideTag("RenderType","Transparent");
	                                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
	                                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
	                                    material.SetInt("_ZWrite", 0);
	                                    material.DisableKeyword("_ALPHATEST_ON");
	                                    material.DisableKeyword("_ALPHABLEND_ON");
	                                    material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
	                                    material.renderQueue=3000;
	                                    break;
	                                default:
	                                    material.SetFloat("_Mode", 0.0f);
	                                    material.SetOverrideTag("RenderType","Opaque");
	                                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
	                                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
	                                    material.SetInt("_ZWrite", 1);
	                                    material.DisableKeyword("_ALPHATEST_ON");
	                                    material.DisableKeyword("_ALPHABLEND_ON");
	                                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
	                                    material.renderQueue= -1;
	                                    break;
	                            }

	                        // Only the renderer whose GameObject name equals the entry key gets
	                        // this material. The break below stops at the first such renderer.
	                        if(materialItemKey==meshRendererArray[i].name)
	                        {
	                            if(materialItemValue.GetMainTex!="null")
	                            {
	                                // Texture names are resolved by a linear search over the
	                                // shared array, and the first texture with the same name is
	                                // used. A name with no match leaves the slot unset. This needs
	                                // materialTextureArray to be non-null whenever a map name
	                                // other than "null" is given.
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetMainTex==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_MainTex",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }  
	                            }

	                            // Parses Unity's Color text form. Example: "RGBA(1.000, 0.500,
	                            // 0.250, 1.000)" splits on ',' into "RGBA(1.000", " 0.500", "
	                            // 0.250", " 1.000)". R is the part after '(', and A drops the
	                            // trailing ')'. Invariant culture keeps '.' as the decimal mark.
	                            string theColorString=materialItemValue.GetColor;
	                            string[] theColor=theColorString.Split(new[]{','});
	                            string theColor_R=theColor[0];
	                            string theColor_G=theColor[1];
	                            string theColor_B=theColor[2];
	                            string theColor_A=theColor[3];

	                            float R=float.Parse(theColor_R.Split(new[]{'('})[1].Trim(), CultureInfo.InvariantCulture);
	                            float G=float.Parse(theColor_G.Trim(), CultureInfo.InvariantCulture);
	                            float B=float.Parse(theColor_B.Trim(), CultureInfo.InvariantCulture);
	                            float A=float.Parse(theColor_A.Remove(theColor_A.Length-1).Trim(), CultureInfo.InvariantCulture);
	                            material.SetColor("_Color",new Color(R,G,B,A));
	                            material.EnableKeyword("_COLOR");
	                            
	                            // Metallic maps and values apply only to the metallic Standard
	                            // shaders, and specular maps and color only to the specular setup
	                            // variants. Other shaders skip both blocks.
	                            if(materialItemValue.GetShader=="Standard"||materialItemValue.GetShader=="Sydania/Standard")
	                            {
	                                if(materialItemValue.GetMetallicGlossMap!="null")
	                                {
	                                    for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                    {
	                                        if(materialItemValue.GetMetallicGlossMap==GJM.materialTextureArray[j].name)
	                                        {
	                                        material.SetTexture("_MetallicGlossMap",GJM.materialTextureArray[j]);
	                                        break;
	                                        }
	                                    } 
	                                    
	                             
	                                }
	                                else
	                                {
	                                    material.SetFloat("_Metallic",(float)materialItemValue.GetMetallic);
	                                    material.SetFloat("_Glossiness",(float)materialItemValue.GetGlossiness);
	                                }
	                                
	                            }
	                            else if(materialItemValue.GetShader=="Standard (Specular setup)"||materialItemValue.GetShader=="Sydania/Standard (Specular setup)")
	                            {
	                                if(materialItemValue.GetSpecGlossMap!="null")
	                                {
	                                    for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                    {
	                                        if(materialItemValue.GetSpecGlossMap==GJM.materialTextureArray[j].name)
	                                        {
	                                        material.SetTexture("_SpecGlossMap",GJM.materialTextureArray[j]);
	                                        break;
	                                        }
	                                    }         
	                                }
	                                else
	                                {
	                                    // Uses the same RGBA text parsing as _Color. It only runs
	                                    // when no specular map is named.
	                                    string theSpecColorString=materialItemValue.GetSpecColor;
	                                    string[] theSpecColor=theSpecColorString.Split(new[]{','});
	                                    string theSpecColor_R=theSpecColor[0];
	                                    string theSpecColor_G=theSpecColor[1];
	                                    string theSpecColor_B=theSpecColor[2];
	                                    string theSpecColor_A=theSpecColor[3];

	                                    float SpecColorR=float.Parse(theSpecColor_R.Split(new[]{'('})[1].Trim(), CultureInfo.InvariantCulture);
	                                    float SpecColorG=float.Parse(theSpecColor_G.Trim(), CultureInfo.InvariantCulture);
	                                    float SpecColorB=float.Parse(theSpecColor_B.Trim(), CultureInfo.InvariantCulture);
	                                    float SpecColorA=float.Parse(theSpecColor_A.Remove(theSpecColor_A.Length-1).Trim(), CultureInfo.InvariantCulture);
	                                    material.SetColor("_SpecColor",new Color(SpecColorR,SpecColorG,SpecColorB,SpecColorA));

	                                    material.SetFloat("_Glossiness",(float)materialItemValue.GetGlossiness);
	                                }
	                            }
	                                            
	                            if(materialItemValue.GetBumpMap!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetBumpMap==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_BumpMap",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }    

	                                // Bump scale is set only when a bump map name is given,
	                                // matching when the loader read it.
	                                material.SetFloat("_BumpScale",(float)materialItemValue.GetBumpScale);
	                            }
	                            
	                            
	                            if(materialItemValue.GetParallaxMap!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetParallaxMap==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_ParallaxMap",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }   

	                                material.SetFloat("_Parallax",(float)materialItemValue.GetParallax);
	                            }
	                            
	                            
	                            if(materialItemValue.GetOcclusionMap!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetOcclusionMap==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_OcclusionMap",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }   

	                                material.SetFloat("_OcclusionStrength",(float)materialItemValue.GetOcclusionStrength);
	                            }

	                            
	                            if(materialItemValue.GetEmissionMap!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetEmissionMap==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_EmissionMap",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }   
	                            }

	                            // Emission color is parsed whether or not an emission map exists,
	                            // so "_EmissionColor" must always be in the RGBA text form.
	                            string theEmissionColorString=materialItemValue.GetEmissionColor;
	                            string[] theEmissionColor=theEmissionColorString.Split(new[]{','});
	                            string theEmissionColor_R=theEmissionColor[0];
	                            string theEmissionColor_G=theEmissionColor[1];
	                            string theEmissionColor_B=theEmissionColor[2];
	                            string theEmissionColor_A=theEmissionColor[3];

	                            float EmissionColorR=float.Parse(theEmissionColor_R.Split(new[]{'('})[1].Trim(), CultureInfo.InvariantCulture);
	                            float EmissionColorG=float.Parse(theEmissionColor_G.Trim(), CultureInfo.InvariantCulture);
	                            float EmissionColorB=float.Parse(theEmissionColor_B.Trim(), CultureInfo.InvariantCulture);
	                            float EmissionColorA=float.Parse(theEmissionColor_A.Remove(theEmissionColor_A.Length-1).Trim(), CultureInfo.InvariantCulture);
	                            material.SetColor("_EmissionColor",new Color(EmissionColorR,EmissionColorG,EmissionColorB,EmissionColorA));

	                            if(materialItemValue.GetDetailMask!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetDetailMask==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_DetailMask",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }   
	                            }
	                            
	                            
	                            if(materialItemValue.GetDetailAlbedoMap!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetDetailAlbedoMap==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_DetailAlbedoMap",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }   
	                            }
	                            
	                            
	                            if(materialItemValue.GetDetailNormalMap!="null")
	                            {
	                                for(int j=0;j<GJM.materialTextureArray.Length;j++)
	                                {
	                                    if(materialItemValue.GetDetailNormalMap==GJM.materialTextureArray[j].name)
	                                    {
	                                    material.SetTexture("_DetailNormalMap",GJM.materialTextureArray[j]);
	                                    break;
	                                    }
	                                }   
	                            }

	                            // Detail normal scale and the UV set are always applied from the
	                            // parsed numbers.
	                            material.SetFloat("_DetailNormalMapScale",(float)materialItemValue.GetDetailNormalMapScale);
	                            material.SetFloat("_UVSec",(float)materialItemValue.GetUVSec);

	                        // Assigning to .material gives this renderer its own material
	                        // instance.
	                        meshRendererArray[i].material=material;
	                        break;
	                        }
	                    }
                    }
                }
    			// Material set names are unique per clone, so the search stops after the first
    			// match.
    			break;
            }
        }
        
        // Visibility is decided by which parent the clone was built under: C_isShow for the
        // contrast parent, otherwise O_isShow. This overrides the earlier SetActive on the
        // original clone.
        if(ParentAddChild==ParentAddChild02)
        {
            glassesObject.gameObject.SetActive(C_isShow);
        }
        else
        {
            glassesObject.gameObject.SetActive(O_isShow);
        }

        // All work above runs in a single step. The yield only ends the coroutine.
        yield return true;

    }

    /// <summary>
    /// Grows the clone's name array by one and appends the name, keeping earlier names in order.
    /// CopyTo needs the existing array to be non-null.
    /// </summary>
    private void materialNameArray(GlassesJsonManager GJM,string materialName)
    {
        string[] TempArray=new string[GJM.materialNameArray.Length+1];
        GJM.materialNameArray.CopyTo(TempArray, 0);
        TempArray[TempArray.Length-1]=materialName;
        GJM.materialNameArray=TempArray;
    }


   #endregion
}
