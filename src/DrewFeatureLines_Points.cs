/*
 * Draws screen overlays with Unity's immediate-mode GL API in the 0..1 orthographic space.
 * OnRenderObject returns unless the tracker reports TRACKING and the rendering camera is not the
 * main camera. It then stores a scale in Width and Height and draws one line in the feature-line
 * colour. The private helpers use Width, Height and Offset to map x,y pairs into an on-screen
 * pixel area, drawing crosses or a polyline, and one prints the pairs to the log.
 */
using UnityEngine;

public class DrewFeatureLines_Points : MonoBehaviour
{
    [HideInInspector]
    public float Height;

    [HideInInspector]
    public float Width;

    public Tracker PanxTracker;

    public Material BGRMaterials;
    public Material LineMaterials;

    //特徵點顏色
    [SerializeField]
    Color _FeaturePointsColor = Color.red;

    //特徵線顏色
    [SerializeField]
    Color _FeatureLinesColor = Color.blue;

    //螢幕偏移
    [SerializeField]
    Vector2 Offset = Vector2.zero;

    public Color FeaturePointsColor { get { return _FeaturePointsColor; } set { _FeaturePointsColor = value; } }

    public Color FeatureLinesColor { get { return _FeatureLinesColor; } set { _FeatureLinesColor = value; } }

    // Called by Unity when the camera has finished its rendering job.
    void OnRenderObject()
    {

        if (PanxTracker.TrackerStatus != Tracker.TrackerStatuses.TRACKING)
        {
            return;
        }

        if (Camera.current == Camera.main)
        {
            return;
        }

        // Width receives the screen-to-image ratio itself, and Height is the image height scaled
        // by it; a 1080-wide screen and a 540-wide image give 2, so a 480-high image gives Height
        // 960.
        float ratio = Screen.width / PanxTracker.ImageWidth;
        Width = ratio;
        Height = PanxTracker.ImageHeight * ratio;

        if (PanxTracker.TrackerStatus != Tracker.TrackerStatuses.TRACKING)
        {
            return;
        }

        // rect holds x0, y0, x1, y1 in ortho units, so the segment runs from the viewport's
        // bottom-left corner to its top-right corner.
        float[] rect = { 0, 0, 1, 1 };

        GL.PushMatrix();
        LineMaterials.SetPass(0);
        GL.LoadOrtho();
        GL.Begin(GL.LINES);
        GL.Color(FeatureLinesColor);

        Vector3 p0 = new Vector3(rect[0], rect[1], 0 );
        Vector3 p1 = new Vector3(rect[2], rect[3], 0 );
        GL.Vertex(p0);
        GL.Vertex(p1);

        GL.End();
        GL.PopMatrix();
    }

    private void DrawFeaturePoints(float[] points)
    {
        GL.PushMatrix();
        LineMaterials.SetPass(0);
        GL.LoadOrtho();
        GL.Begin(GL.LINES);
        GL.Color(_FeaturePointsColor);
        // pointRTlBR is the size of one pixel in ortho units. pointStart is the bottom-left of the
        // Width-by-Height area that hangs Offset pixels below the top-left; for example, Height
        // 960 on a 1920-high screen with zero Offset gives y = 1 - 0.5 = 0.5.
        Vector3 pointRTlBR = new Vector3(1.0f / Screen.width, 1.0f / Screen.height);
        Vector3 pointStart = new Vector3(Offset.x * pointRTlBR.x, 1 - Offset.y * pointRTlBR.y - Height * pointRTlBR.y, 0);
        Vector3 pointWH = new Vector3(Width * pointRTlBR.x, Height * pointRTlBR.y, 0);
        // Each x,y pair, scaled by the area size, becomes an X of two segments reaching two pixels
        // out along both diagonals; a trailing odd value is dropped by the integer halving.
        for (int i = 0; i < points.Length / 2; i++)
        {
            Vector3 pointPos = new Vector3(pointStart.x + points[i * 2] * pointWH.x, pointStart.y + points[i * 2 + 1] * pointWH.y, 0);
            GL.Vertex(pointPos + new Vector3(-pointRTlBR.x, -pointRTlBR.y, 0) * 2);
            GL.Vertex(pointPos + new Vector3(pointRTlBR.x, pointRTlBR.y, 0) * 2);
            GL.Vertex(pointPos + new Vector3(-pointRTlBR.x, pointRTlBR.y, 0) * 2);
            GL.Vertex(pointPos + new Vector3(pointRTlBR.x, -pointRTlBR.y, 0) * 2);
        }
        GL.End();
        GL.PopMatrix();
    }

    private void DrawFeatureLines(float[] points)
    {
        GL.PushMatrix();
        LineMaterials.SetPass(0);
        GL.LoadOrtho();
        GL.Begin(GL.LINES);
        GL.Color(_FeatureLinesColor);
        Vector3 pointRTlBR = new Vector3(1.0f / Screen.width, 1.0f / Screen.height);
        Vector3 pointStart = new Vector3(Offset.x * pointRTlBR.x, 1 - Offset.y * pointRTlBR.y - Height * pointRTlBR.y, 0);
        Vector3 pointWH = new Vector3(Width * pointRTlBR.x, Height * pointRTlBR.y, 0);
        // Consecutive pairs are joined as a polyline, so n points give n-1 segments and fewer than
        // two points give none.
        for (int i = 0; i < points.Length / 2 - 1; i++)
        {
            Vector3 pointPos1 = new Vector3(pointStart.x + points[i * 2] * pointWH.x, pointStart.y + points[i * 2 + 1] * pointWH.y, 0);
            Vector3 pointPos2 = new Vector3(pointStart.x + points[(i+1) * 2] * pointWH.x, pointStart.y + points[(i+1) * 2 + 1] * pointWH.y, 0);
            GL.Vertex(pointPos1);
            GL.Vertex(pointPos2);
        }
        GL.End();
        GL.PopMatrix();
    }

    private void OutFeaturePoints2D(float[] points, string pointgroupname)
    {
        print(pointgroupname);
        for (int i = 0; i < points.Length; i += 2)
        {
            print("(" + points[i] + "," + points[i + 1] + ")");
        }
    }
}
