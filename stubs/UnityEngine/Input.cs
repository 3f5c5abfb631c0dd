// Stand-in for UnityEngine.Input (Unity engine): mouse, touch and key state; nothing is pressed unless the host sets it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly bool[] mouseDown = new bool[3];
        static readonly bool[] mouseUp = new bool[3];
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool multiTouchEnabled { get; set; }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
            set { currentTouches = value ?? new Touch[0]; }
        }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(string name)
        {
            foreach (KeyCode k in keysDown) if (string.Equals(k.ToString(), name, System.StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

        // Host side: a key or mouse button pressed (down) or released (up) during the coming frame.
        public static void SetKey(KeyCode key, bool down) { (down ? keysDown : keysUp).Add(key); }
        public static void SetMouseButton(int button, bool down) { (down ? mouseDown : mouseUp)[button] = true; }
        // Host side: called at the end of every frame; down/up events last one frame, as in the engine.
        public static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            mouseScrollDelta = Vector2.zero;
        }
    }
}
