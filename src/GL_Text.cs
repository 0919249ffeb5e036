using UnityEngine;

/// <summary>
/// 顯示與GL有關，特別是文字
/// </summary>
public class GL_Text : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
