// Stand-in for the Unity engine's player loop (Unity engine), plain, for running the game without
// Unity: the scene's objects, the messages sent by name to components (found by reflection, private
// too, the most derived declaration winning, cached per type), activation, destruction and one frame:
// Start for new components, FixedUpdate and the physics step every Time.fixedDeltaTime of scaled time,
// Update, coroutines, Invoke timers, LateUpdate, then the destroys that are due and a scene load asked
// for during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static class Engine
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private struct PendingDestroy
        {
            public Object target;
            public double due;
        }

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        private static readonly HashSet<GameObject> dying = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Dictionary<MethodInfo, int> arities = new Dictionary<MethodInfo, int>();
        private static readonly Dictionary<Type, bool> rectTypes = new Dictionary<Type, bool>();
        private static double fixedAccumulator;

        // ---- The scene's roots, in hierarchy order ----

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !go.m_Destroyed && !roots.Contains(go))
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static List<GameObject> Roots()
        {
            return new List<GameObject>(roots);
        }

        internal static int RootIndex(GameObject go)
        {
            return roots.IndexOf(go);
        }

        internal static void MoveRoot(GameObject go, int index)
        {
            if (!roots.Remove(go))
                return;
            roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
        }

        // A GameObject for an asset (a prefab loaded by Resources): outside the scene, it and the
        // components added under it never run until cloned by Instantiate.
        internal static GameObject NewAsset(string name)
        {
            GameObject go = new GameObject(name, false);
            go.m_IsAsset = true;
            return go;
        }

        // The live components of a type, in the order they were added.
        internal static List<T> Live<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T && !c.m_Destroyed)
                    list.Add((T)c);
            }
            return list;
        }

        // ---- Messages ----

        // The method of that name (private too), most derived first, taking no argument or one.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                methods[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            byName[name] = found;
            return found;
        }

        private static int Arity(MethodInfo m)
        {
            int n;
            if (!arities.TryGetValue(m, out n))
            {
                n = m.GetParameters().Length;
                arities[m] = n;
            }
            return n;
        }

        // Calls a message or named method; an exception is logged, as Unity does, and the game goes on.
        internal static object Call(Component target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, Arity(m) == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static object Send(Component c, string message)
        {
            if (c.m_Destroyed)
                return null;
            MethodInfo m = FindMethod(c.GetType(), message);
            return m == null || Arity(m) != 0 ? null : Call(c, m, null);
        }

        // Every component of the object that has the method; whether there was one.
        internal static bool SendMessage(GameObject go, string message, object arg)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed)
                    continue;
                MethodInfo m = FindMethod(c.GetType(), message);
                if (m == null)
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                    continue;
                any = true;
                Call(c, m, arg);
            }
            return any;
        }

        // ---- Components and activation ----

        // UI components (UIBehaviour, Canvas, the stand-ins of UnityEngine.UI and what derives from them,
        // [RequireComponent(typeof(RectTransform))]) live on a RectTransform.
        internal static bool NeedsRectTransform(Type type)
        {
            bool needs;
            if (rectTypes.TryGetValue(type, out needs))
                return needs;
            needs = typeof(UIBehaviour).IsAssignableFrom(type) || typeof(Canvas).IsAssignableFrom(type);
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Assembly == typeof(Engine).Assembly && t.Namespace == "UnityEngine.UI")
                    needs = true;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 == typeof(RectTransform))
                    needs = true;
            }
            rectTypes[type] = needs;
            return needs;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed)
                return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                    MakeRect(go);
                return go.m_Transform;
            }
            if (NeedsRectTransform(type))
                MakeRect(go);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 != null && go.GetComponent(r.m_Type0) == null)
                    AddComponent(go, r.m_Type0);
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            components.Add(c);
            RefreshComponent(c);
            return c;
        }

        // The object's Transform becomes a RectTransform, keeping its place, parent and children.
        internal static void MakeRect(GameObject go)
        {
            Transform old = go.m_Transform;
            if (old is RectTransform)
                return;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if ((object)old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform child in old.m_Children)
                child.m_Parent = rt;
            rt.m_Children.AddRange(old.m_Children);
            old.m_Children.Clear();
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        private static bool Enabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return (object)b == null || b.m_Enabled;
        }

        // Awake at the first activation; OnEnable / OnDisable as the component becomes live or not.
        internal static void RefreshComponent(Component c)
        {
            if (c.m_Destroyed || (object)c.m_GameObject == null)
                return;
            GameObject go = c.m_GameObject;
            if (!c.m_Awoken && go.activeInHierarchy)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
                if (c.m_Destroyed)
                    return;
            }
            bool active = go.activeInHierarchy;
            bool live = active && c.m_Awoken && Enabled(c);
            if (live && !c.m_Live)
            {
                c.m_Live = true;
                Send(c, "OnEnable");
            }
            else if (!live && c.m_Live)
            {
                c.m_Live = false;
                if (!active)
                    StopCoroutines(c);
                Send(c, "OnDisable");
            }
            else if (!active)
            {
                StopCoroutines(c);
            }
        }

        // After a change of active state or parent: the object and its children, parents first.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                RefreshComponent(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Refresh(child.m_GameObject);
        }

        private static void StopCoroutines(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && mb.m_Coroutines.Count > 0)
                mb.StopAllCoroutines();
        }

        // Registers the components of a tree built by Instantiate, then activates it.
        internal static void Adopt(GameObject root)
        {
            AddComponents(root);
            Refresh(root);
        }

        private static void AddComponents(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                if (!(c is Transform))
                    components.Add(c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
                AddComponents(child.m_GameObject);
        }

        // ---- Destruction ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy d = new PendingDestroy();
            d.target = target;
            d.due = Time.now + delay;
            destroys.Add(d);
        }

        internal static void DestroyNow(Object target)
        {
            if (target.m_Destroyed)
                return;
            if (target is GameObject)
                DestroyGameObject((GameObject)target);
            else if (target is Transform)
                Debug.LogError("Can't destroy Transform component of '" + target.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (target is Component)
                DestroyComponent((Component)target);
            else
                target.m_Destroyed = true;
        }

        private static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                Tree(child.m_GameObject, list);
        }

        // OnDisable for the live components of the tree, then OnDestroy for the awoken ones.
        private static void DestroyGameObject(GameObject go)
        {
            if (!dying.Add(go))
                return;
            List<GameObject> tree = new List<GameObject>();
            Tree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!c.m_Live || c.m_Destroyed)
                        continue;
                    c.m_Live = false;
                    StopCoroutines(c);
                    Send(c, "OnDisable");
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && !c.m_Destroyed)
                        Send(c, "OnDestroy");
                }
            }
            Transform t = go.m_Transform;
            if ((object)t.m_Parent != null)
                t.m_Parent.m_Children.Remove(t);
            else
                roots.Remove(go);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components)
                {
                    StopCoroutines(c);
                    c.m_Destroyed = true;
                    c.m_Live = false;
                }
                g.m_Destroyed = true;
            }
            dying.Remove(go);
        }

        /// <summary>
        /// Removes the component without checking whether another component on the object requires
        /// it, unlike Unity, which refuses with an error when a [RequireComponent] on a remaining
        /// component depends on it.
        /// </summary>
        private static void DestroyComponent(Component c)
        {
            if (c.m_Live)
            {
                c.m_Live = false;
                StopCoroutines(c);
                Send(c, "OnDisable");
            }
            StopCoroutines(c);
            if (c.m_Awoken && !c.m_Destroyed)
                Send(c, "OnDestroy");
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
        }

        private static void DestroyDue()
        {
            while (true)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < destroys.Count; i++)
                {
                    if (destroys[i].due <= Time.now + 1e-6)
                    {
                        due.Add(destroys[i].target);
                        destroys.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0)
                    return;
                foreach (Object o in due)
                    DestroyNow(o);
            }
        }

        // Every root of the scene (all: the kept ones too) is destroyed at once.
        internal static void DestroyScene(bool all)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (all || !root.m_KeepOnLoad)
                    DestroyNow(root);
            }
            Compact();
        }

        private static void Compact()
        {
            components.RemoveAll(c => c.m_Destroyed);
            destroys.RemoveAll(d => d.target.m_Destroyed);
        }

        // ---- The frame ----

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.m_Destroyed)
                    list.Add(mb);
            }
            return list;
        }

        private static void EnsureStarted(MonoBehaviour mb)
        {
            if (!mb.m_Live || mb.m_Started || mb.m_Destroyed)
                return;
            mb.m_Started = true;
            IEnumerator routine = Send(mb, "Start") as IEnumerator;
            if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
        }

        private static void SendToLive(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour mb in list)
            {
                EnsureStarted(mb);
                if (mb.m_Live && !mb.m_Destroyed)
                    Send(mb, message);
            }
        }

        private static void CoverCanvases()
        {
            foreach (GameObject root in roots)
            {
                Canvas canvas = root.GetComponent<Canvas>();
                if ((object)canvas != null && canvas.m_Live)
                    canvas.Cover();
            }
        }

        internal static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            Time.frames++;
            // Each frame advances time by the fixed Time.FrameSeconds scaled by timeScale, unlike
            // Unity, where deltaTime is the measured time the last frame took.
            Time.frameDelta = Time.FrameSeconds * Time.timeScale;
            Time.now += Time.frameDelta;
            Input.BeginFrame();
            CoverCanvases();

            foreach (MonoBehaviour mb in Behaviours())
                EnsureStarted(mb);

            fixedAccumulator += Time.frameDelta;
            // Runs as many fixed steps as the accumulated time allows, with no cap, unlike Unity,
            // which limits the catch-up per frame through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                SendToLive(Behaviours(), "FixedUpdate");
                PhysicsWorld.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            SendToLive(Behaviours(), "Update");
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.m_Coroutines.Count > 0)
                    mb.StepCoroutines();
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.HasInvokes)
                    mb.RunInvokes();
            }
            SendToLive(Behaviours(), "LateUpdate");
            DestroyDue();
            SceneManagement.SceneManager.LoadPending();
            Compact();
        }

        // Runner.Boot: every object goes (OnDisable/OnDestroy run), then the loop starts afresh.
        internal static void DestroyAll()
        {
            DestroyScene(true);
            destroys.Clear();
            components.Clear();
            roots.Clear();
            fixedAccumulator = 0;
        }
    }
}
