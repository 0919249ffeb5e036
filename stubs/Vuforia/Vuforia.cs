// Stand-in for the Vuforia AR SDK: the device camera's focus mode and the surface size; each request is printed.
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        public static CameraDevice Instance { get; } = new CameraDevice();
        public bool SetFocusMode(FocusMode mode)
        {
            Host.Out.WriteLine("vuforia: focus " + mode);
            return true;
        }
    }

    public static class SurfaceUtilities
    {
        public static void OnSurfaceChanged(int screenWidth, int screenHeight)
        {
            Host.Out.WriteLine("vuforia: surface " + screenWidth + "x" + screenHeight);
        }
    }
}
