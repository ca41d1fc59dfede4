// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine), plain, for running the
// game without Unity. Stubs.Runner sets the state: one finger that is also mouse button 0, and key
// presses. A press or release shows (GetMouseButtonDown/Up, GetKeyDown, TouchPhase.Began/Ended)
// during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Vector2 pointer;
        private static bool held;
        private static bool pressed;
        private static bool released;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        // What the current frame shows; taken at the start of each frame from the state above.
        private static bool frameHeld, framePressed, frameReleased, frameMoved;
        private static Vector2 framePointer, frameDelta;
        private static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return new Vector3(framePointer.x, framePointer.y, 0f); } }

        public static bool GetMouseButton(int button) { return button == 0 && frameHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && framePressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && frameReleased; }

        public static int touchCount { get { return frameHeld || framePressed || frameReleased ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
                throw new System.ArgumentException("Index out of bounds.");
            TouchPhase phase = framePressed ? TouchPhase.Began
                : frameReleased ? TouchPhase.Ended
                : frameMoved ? TouchPhase.Moved : TouchPhase.Stationary;
            Touch t = new Touch();
            t.position = framePointer;
            t.phase = phase;
            return t;
        }

        public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }
        public static bool GetKey(KeyCode key) { return frameKeys.Contains(key); }

        // Host side (Stubs.Runner).
        internal static void FingerDown(Vector2 p)
        {
            pointer = p;
            held = true;
            pressed = true;
        }

        internal static void FingerMove(Vector2 p)
        {
            pointer = p;
        }

        internal static void FingerUp()
        {
            held = false;
            released = true;
        }

        internal static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        // Called by the frame loop before any script runs.
        internal static void BeginFrame()
        {
            frameDelta = pointer - framePointer;
            frameMoved = frameDelta != Vector2.zero && (held || pressed);
            framePointer = pointer;
            frameHeld = held;
            framePressed = pressed;
            frameReleased = released;
            pressed = false;
            released = false;
            frameKeys.Clear();
            frameKeys.UnionWith(keysDown);
            keysDown.Clear();
        }

        // Runner.Boot: no finger, no key.
        private static void ResetForBoot()
        {
            pointer = framePointer = frameDelta = Vector2.zero;
            held = pressed = released = false;
            frameHeld = framePressed = frameReleased = frameMoved = false;
            keysDown.Clear();
            frameKeys.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
