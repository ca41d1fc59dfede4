// Stand-in for the Unity player's host side (not a Unity API), plain: boots the game, steps frames at
// 60 fps, collects the Debug lines, finds objects by path and feeds the finger, keys and UI pointer
// events. Used by the player console program and by the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Stubs
{
    public static class Runner
    {
        // Every Debug.Log* line since the last Boot.
        public static List<string> Log = new List<string>();
        // Print Debug lines to the console as they come.
        public static bool Echo = true;

        private static GameObject pressed;
        private static PointerEventData pointer;
        private static bool dragging;

        // Full reset: every object is destroyed (OnDisable/OnDestroy run), each stand-in part's static
        // ResetForBoot() runs (Time, Input, SceneManager.sceneLoaded, PlayerPrefs reload, ...), then the
        // game's static [RuntimeInitializeOnLoadMethod] methods, then the scene "Main" is loaded.
        public static void Boot(Assembly game = null)
        {
            Engine.DestroyAll();
            Log.Clear();
            pressed = null;
            pointer = null;
            dragging = false;
            foreach (Type t in typeof(Runner).Assembly.GetTypes())
            {
                MethodInfo reset = t.GetMethod("ResetForBoot", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (reset != null && !t.IsGenericTypeDefinition)
                    reset.Invoke(null, null);
            }
            if (game == null)
                game = GameAssembly();
            if (game != null)
            {
                foreach (Type t in game.GetTypes())
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                            m.Invoke(null, null);
                    }
                }
            }
            SceneManager.Load("Main");
        }

        private static Assembly GameAssembly()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name == "SnakeBalls")
                    return a;
            }
            try
            {
                return Assembly.Load("SnakeBalls");
            }
            catch (System.IO.IOException)
            {
                return null;
            }
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame();
        }

        // s seconds of unscaled frames at 60 fps.
        public static void Seconds(float s)
        {
            Frames((int)Math.Round(s * 60.0));
        }

        // The scene's root GameObjects (those kept by DontDestroyOnLoad too), in hierarchy order.
        public static GameObject[] Roots()
        {
            return Engine.Roots().ToArray();
        }

        // "Canvas/StartView/Button": a root, then children by name; "Name[i]" is the i-th of that name.
        public static GameObject Find(string path)
        {
            List<Transform> level = new List<Transform>();
            foreach (GameObject root in Engine.Roots())
                level.Add(root.transform);
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                string name = part;
                int index = 0;
                int open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                    name = part.Substring(0, open);
                else
                    index = 0;
                found = null;
                foreach (Transform t in level)
                {
                    if (t.gameObject.name == name && index-- == 0)
                    {
                        found = t;
                        break;
                    }
                }
                if (found == null)
                    return null;
                level = new List<Transform>(found.m_Children);
            }
            return found == null ? null : found.gameObject;
        }

        // Pointer down, click, up on the enabled handler components of that object, if it is active.
        public static void Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            PointerEventData e = new PointerEventData(EventSystem.current);
            Vector3 p = go.transform.position;
            e.position = new Vector2(p.x, p.y);
            e.pressPosition = e.position;
            Run(Handlers<IPointerDownHandler>(go), h => h.OnPointerDown(e));
            Run(Handlers<IPointerClickHandler>(go), h => h.OnPointerClick(e));
            Run(Handlers<IPointerUpHandler>(go), h => h.OnPointerUp(e));
        }

        // The finger goes down at (x, y) in screen pixels: Input sees it from the next frame; the
        // topmost UI object under it with a pointer or drag handler gets OnPointerDown.
        public static void Down(float x, float y)
        {
            Vector2 at = new Vector2(x, y);
            Input.FingerDown(at);
            pointer = new PointerEventData(EventSystem.current);
            pointer.position = at;
            pointer.pressPosition = at;
            dragging = false;
            pressed = HitTest(at);
            if (pressed == null)
                return;
            Deliver<IPointerDownHandler>(pressed, h => h.OnPointerDown(pointer));
        }

        // The finger moves: OnBeginDrag once, then OnDrag, on the pressed object's drag handlers.
        public static void Move(float x, float y)
        {
            Vector2 at = new Vector2(x, y);
            Input.FingerMove(at);
            if (pointer == null)
                return;
            pointer.delta = at - pointer.position;
            pointer.position = at;
            if (pressed == null)
                return;
            if (!dragging)
            {
                dragging = true;
                Deliver<IBeginDragHandler>(pressed, h => h.OnBeginDrag(pointer));
            }
            Deliver<IDragHandler>(pressed, h => h.OnDrag(pointer));
        }

        // The finger lifts: OnPointerUp, then OnEndDrag if it dragged, else OnPointerClick.
        public static void Up()
        {
            Input.FingerUp();
            if (pointer == null)
                return;
            PointerEventData e = pointer;
            GameObject target = pressed;
            pointer = null;
            pressed = null;
            if (target == null)
                return;
            e.delta = Vector2.zero;
            Deliver<IPointerUpHandler>(target, h => h.OnPointerUp(e));
            if (dragging)
                Deliver<IEndDragHandler>(target, h => h.OnEndDrag(e));
            else
            {
                Deliver<IPointerClickHandler>(target, h => h.OnPointerClick(e));
            }
            dragging = false;
        }

        // GetKeyDown(k) and GetKey(k) are true during the next frame.
        public static void Key(KeyCode k)
        {
            Input.PressKey(k);
        }

        // The enabled handler components of one active object.
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.enabled))
                    list.Add(c as T);
            }
            return list;
        }

        // As Unity's event system: the object, or the nearest parent, that handles that event.
        private static void Deliver<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = Handlers<T>(t.gameObject);
                if (handlers.Count == 0)
                    continue;
                Run(handlers, call);
                return;
            }
        }

        // An exception in a handler is logged, as Unity does, and the others still run.
        private static void Run<T>(List<T> handlers, Action<T> call)
        {
            foreach (T h in handlers)
            {
                try
                {
                    call(h);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            }
        }

        private static bool IsPointerTarget(GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled)
                    continue;
                if (c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler
                    || c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler)
                    return true;
            }
            return false;
        }

        // The topmost active RectTransform with a pointer or drag handler under the point: canvases by
        // sortingOrder, then later roots, later siblings and deeper children on top. A CanvasGroup that
        // does not block raycasts hides its subtree.
        private static GameObject HitTest(Vector2 at)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            foreach (GameObject root in Engine.Roots())
            {
                Canvas canvas = root.GetComponent<Canvas>();
                int order = canvas != null ? canvas.sortingOrder : 0;
                GameObject hit = null;
                HitTest(root, at, ref hit);
                if (hit != null && order >= bestOrder)
                {
                    best = hit;
                    bestOrder = order;
                }
            }
            return best;
        }

        private static void HitTest(GameObject go, Vector2 at, ref GameObject hit)
        {
            if (!go.activeInHierarchy)
                return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && !group.blocksRaycasts)
                return;
            RectTransform rt = go.transform as RectTransform;
            if (rt != null && IsPointerTarget(go) && rt.Contains(at))
                hit = go;
            foreach (Transform child in go.transform.m_Children.ToArray())
                HitTest(child.gameObject, at, ref hit);
        }
    }
}
