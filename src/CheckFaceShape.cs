/*
 * Face-shape check that returns Oval whatever vertex array it is given.
 */
using UnityEngine;

public class CheckFaceShape : MonoBehaviour
{
	public static FaceShape check_face_shape(Vector3[] vertices)
	{

		FaceShape faceshape = FaceShape.Oval; 

		return faceshape;
	}
}
