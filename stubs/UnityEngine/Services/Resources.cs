// Stand-in for UnityEngine.Resources (Unity engine): loads src/Resources/<path>.*, copied to the folder
// "Resources" beside the game assembly (else beside the running program, AppContext.BaseDirectory).
//   TextAsset  <path>.txt, .xml, .csv or .json
//   GameObject <path>.prefab, a plain text prefab (format below), built as an asset: outside the scene,
//              it never runs; Instantiate gives a live clone
//   Sprite, Texture2D  <path>.png or .jpg if there (a PNG gives its size); no art ships, so a missing one
//              is a blank placeholder of 100 x 100 named after the path
// An asset is loaded once and then the same object is answered, as in Unity.
//
// Prefab format: one object a line, `Path/Of/Object: Component, Component`. The first line is the root
// (one name); every other path starts with the root's name and its parent's line comes before it. Objects
// become children in file order; a path given twice makes a second sibling of that name, and later lines
// under that path mean the newer one. Components are type names (Image, or with namespace,
// UnityEngine.UI.Image) of the game assembly or of the stand-ins; Transform is always there and
// RectTransform makes it a RectTransform. Blank lines and lines starting with # are skipped. Example:
//   # Canvas(H5).prefab
//   Canvas(H5): RectTransform, Canvas, H5Mgr
//   Canvas(H5)/Image: Image
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".json" };
        private static readonly string[] imageExtensions = { ".png", ".jpg" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Runner.Boot: read the files again.
        private static void ResetForBoot()
        {
            loaded.Clear();
        }

        // The Resources folder.
        internal static string Folder
        {
            get
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.GetName().Name == "SnakeBalls" && !string.IsNullOrEmpty(a.Location))
                    {
                        string beside = Path.Combine(Path.GetDirectoryName(a.Location), "Resources");
                        if (Directory.Exists(beside))
                        {
                            return beside;
                        }
                    }
                }
                return Path.Combine(AppContext.BaseDirectory, "Resources");
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            asset = Find(path, systemTypeInstance);
            if (asset != null)
            {
                loaded[key] = asset;
            }
            return asset;
        }

        private static Object Find(string path, Type type)
        {
            string file = Path.Combine(Folder, path);
            bool any = type == typeof(Object);
            if ((any || type == typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                return BuildPrefab(file + ".prefab");
            }
            if (any || type == typeof(TextAsset))
            {
                foreach (string ext in textExtensions)
                {
                    if (File.Exists(file + ext))
                    {
                        TextAsset text = new TextAsset(File.ReadAllText(file + ext));
                        text.name = Path.GetFileName(path);
                        return text;
                    }
                }
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || any)
            {
                string image = null;
                foreach (string ext in imageExtensions)
                {
                    if (image == null && File.Exists(file + ext))
                    {
                        image = file + ext;
                    }
                }
                if (any && image == null)
                {
                    return null;
                }
                Texture2D texture = image != null ? Texture2D.FromBytes(File.ReadAllBytes(image)) : new Texture2D(Texture2D.PlaceholderSize, Texture2D.PlaceholderSize);
                texture.name = path;
                if (type != typeof(Sprite))
                {
                    return texture;
                }
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = path;
                return sprite;
            }
            return null;
        }

        private static GameObject BuildPrefab(string file)
        {
            GameObject root = null;
            Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string where = file + ":" + (i + 1) + ": ";
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    throw new InvalidDataException(where + "expected `Path/Of/Object: Component, Component`");
                }
                string objectPath = line.Substring(0, colon).Trim();
                int slash = objectPath.LastIndexOf('/');
                GameObject go;
                if (root == null)
                {
                    if (slash >= 0)
                    {
                        throw new InvalidDataException(where + "the first line names the root, one name without /");
                    }
                    go = root = Engine.NewAsset(objectPath);
                }
                else
                {
                    GameObject parent;
                    if (slash < 0 || !byPath.TryGetValue(objectPath.Substring(0, slash), out parent))
                    {
                        throw new InvalidDataException(where + "no parent line before " + objectPath);
                    }
                    go = new GameObject(objectPath.Substring(slash + 1), false);
                    go.transform.SetParent(parent.transform, false);
                }
                byPath[objectPath] = go;
                foreach (string part in line.Substring(colon + 1).Split(','))
                {
                    string typeName = part.Trim();
                    if (typeName.Length > 0 && typeName != "Transform")
                    {
                        go.AddComponent(ComponentType(typeName, where));
                    }
                }
            }
            if (root == null)
            {
                throw new InvalidDataException(file + ": no object");
            }
            return root;
        }

        // A Component type by full or simple name, from the loaded assemblies (the game's and the stand-ins').
        private static Type ComponentType(string typeName, string where)
        {
            List<Type> found = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t))
                    {
                        if (t.FullName == typeName)
                        {
                            return t;
                        }
                        found.Add(t);
                    }
                }
            }
            if (found.Count != 1)
            {
                throw new InvalidDataException(where + (found.Count == 0 ? "no component type " : "several types named ") + typeName + (found.Count == 0 ? "" : "; give the namespace"));
            }
            return found[0];
        }
    }
}
