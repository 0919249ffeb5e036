/// <summary>
/// Which Android callback a try-on capture goes to; TakingPictureManager passes the name.
/// </summary>
public enum CaptureType
{
    TryCapture,
    ContrastCapture
}
