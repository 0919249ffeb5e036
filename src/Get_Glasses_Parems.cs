/*
 * Derives three integer glasses-fitting values from five 3D face points packed into features,
 * which must hold at least 15 floats in the order read below. Each value is a fixed linear
 * function of point-to-point distances multiplied by 1000, rounded to the nearest integer by
 * Convert.ToInt32.
 */
using System;
using UnityEngine;
/// <summary>
/// 取得眼鏡相關參數
/// </summary>
public class Get_Glasses_Parems : MonoBehaviour
{
    /// <summary>
    /// 返回眼鏡相關參數數組(眼鏡跨距，鏡腳距離，鏡片寬度)
    /// </summary>
	public static int[] Glasses_params(float[] features)
    {
        // For example, an eye distance of 0.06 gives 60, so index 1 is 12.09 + 0.2124 × 60 ≈
        // 24.83, which rounds to 25.
        int[] glasses_params = new int[3];

        //我們現有的三種不同的眼鏡模型配置、我們提供三個參數…眼鏡跨距、左右鏡腳彎曲距離、左右鏡框內緣距離

        Vector3 rEye = new Vector3(features[0], features[1], features[2]);  //獲取右眼坐標
        Vector3 lEye = new Vector3(features[3], features[4], features[5]); //獲取左眼坐標
        Vector3 rFrame = new Vector3(features[6], features[7], features[8]); //獲取右鏡框坐標
        Vector3 lFrame = new Vector3(features[9], features[10], features[11]); //獲取左鏡框坐標
        Vector3 nose = new Vector3(features[12], features[13], features[14]); //獲取鼻中坐標

        //獲取眼鏡跨距參數
        glasses_params[0] = Convert.ToInt32(23.22 + 0.21799981 * ((rFrame - lFrame).magnitude * 1000) + 0.66987637 * ((rEye - lEye).magnitude * 1000)); 
        
        //獲取鏡腳距離參數
        glasses_params[1] = Convert.ToInt32(12.09 + 0.21235556 * ((rEye - lEye).magnitude * 1000));
        
        //獲取鏡片寬度參數
        glasses_params[2] = Convert.ToInt32(121.44 + 0.1996707 * (lFrame - nose).magnitude * 1000d);

        return glasses_params;
    }
}
