/// <summary>
/// Face shapes that Tracker.GetFaceShape tells apart.
/// </summary>
public enum FaceShape
{
    Oval,
    Square,
    Round,
    Base_Up_Triangle,
    Base_Down_Triangle
}
