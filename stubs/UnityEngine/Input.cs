// Stand-in for Unity's Input and IMGUI Event: the player sets the keys, touches and GUI event of a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum EventType { MouseDown = 0, keyDown = 4, Repaint = 7 }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static Event guiEvent;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Sets what the next frame sees; it is cleared when that frame ends.</summary>
        public static void SetFrame(IEnumerable<KeyCode> keys, IEnumerable<Touch> frameTouches, Event frameEvent)
        {
            Clear();
            if (keys != null) keysDown.UnionWith(keys);
            if (frameTouches != null) touches.AddRange(frameTouches);
            guiEvent = frameEvent;
        }

        internal static void Clear() { keysDown.Clear(); touches.Clear(); guiEvent = null; }
    }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type;
        public KeyCode keyCode;
        public int clickCount;
        /// <summary>Pixels, y from the top.</summary>
        public Vector2 mousePosition;
        public bool isMouse => type == EventType.MouseDown;
    }
}
