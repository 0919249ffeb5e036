// Stand-in for the Vuforia AR SDK: the device camera's focus mode and the surface size; each request is printed.
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        public static CameraDevice Instance { get; } = new CameraDevice();
        public FocusMode Mode { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            Mode = mode;
            Host.Out.WriteLine("vuforia: focus " + mode);
            return true;
        }
    }

    public static class SurfaceUtilities
    {
        public static int Width { get; private set; }
        public static int Height { get; private set; }

        public static void OnSurfaceChanged(int screenWidth, int screenHeight)
        {
            Width = screenWidth;
            Height = screenHeight;
            Host.Out.WriteLine("vuforia: surface " + screenWidth + "x" + screenHeight);
        }
    }
}
