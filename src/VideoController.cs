/*
 * Each frame, sizes and places this object from the Tracker's image and texture sizes so the image
 * area of the power-of-two texture fills a width of 100 units, mirrored by the negative X scale.
 */
using UnityEngine;

public class VideoController : MonoBehaviour
{
    public Tracker Tracker;

	private float aspect;
	private Vector3 scale;
    private Vector3 offset;

	// Use this for initialization
	void Start ()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Tracker != null)
        {
            float texScale = (float)Tracker.TexWidth / Tracker.ImageWidth;
            float tofScale = (float)Tracker.TexHeight / Tracker.ImageHeight;

            float aspect = (float)Tracker.ImageWidth / Tracker.ImageHeight;

            float scaleX = 100;
            float scaleY = scaleX / aspect;

            float overfillRatioX = (float)(Tracker.TexWidth - Tracker.ImageWidth) / Tracker.TexWidth;

            // E.g. a 288x352 image in a 512x512 texture gives scale (-177.8, 177.8, 1) and offset
            // (38.9, -27.8, 100).
            scale = new Vector3(-scaleX * texScale, scaleY * tofScale, 1);
            offset = new Vector3(tofScale * scaleY * (overfillRatioX / 2), (scaleY - scale.y)/2, 100);

            gameObject.transform.localScale = scale;
            gameObject.transform.position = offset;
        }
    }
}
