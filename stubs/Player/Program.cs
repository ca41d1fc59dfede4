// Stand-in for the Unity player: boots the game on the engine stand-in, loads the scene "Main" and takes
// typed commands (stdin or a script file), printing the game's Debug lines as they come.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

internal static class Program
{
    private static Assembly game;

    private static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        game = Assembly.Load("SnakeBalls");
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Runner.Boot(game);
        Runner.Frame();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
        }
        return 0;
    }

    private static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "frames": Runner.Frames(int.Parse(w[1])); return;
            case "seconds": Runner.Seconds(float.Parse(w[1])); return;
            case "tap": Tap(w[1], w.Skip(2).ToArray()); break;
            case "down": Runner.Down(float.Parse(w[1]), float.Parse(w[2])); break;
            case "move": Runner.Move(float.Parse(w[1]), float.Parse(w[2])); break;
            case "up": Runner.Up(); break;
            case "key": Runner.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
            case "add": new GameObject(w[1]).AddComponent(FindType(w[1])); break;
            case "send": Send(w[1], w[2], line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(3) ?? ""); break;
            case "show": Show(); return;
            case "prefs": Console.WriteLine(File.Exists(PlayerPrefs.FilePath) ? File.ReadAllText(PlayerPrefs.FilePath).TrimEnd() : "(no PlayerPrefs)"); return;
            default: Console.WriteLine("unknown command: " + w[0]); return;
        }
        // A tap, a finger move, a key or a message happens within a frame.
        Runner.Frame();
    }

    // "Type.Member [args]": a public handler or a field holding a button; else a hierarchy path.
    private static void Tap(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        Type type = dot > 0 && !target.Contains('/') ? FindType(target.Substring(0, dot), false) : null;
        if (type == null)
        {
            GameObject go = Runner.Find(target);
            if (go == null)
                throw new Exception("no object " + target);
            Runner.Tap(go);
            return;
        }
        string name = target.Substring(dot + 1);
        // A type that is not a component (ZHLocalization): its public static methods.
        bool isStatic = !typeof(Component).IsAssignableFrom(type);
        Component owner = isStatic ? null : Components(type).FirstOrDefault();
        if (owner == null && !isStatic)
            throw new Exception("no active " + type.Name);
        BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
        FieldInfo field = type.GetField(name, flags);
        if (field != null)
        {
            object held = field.GetValue(owner);
            GameObject go = held is GameObject g ? g : (held as Component)?.gameObject;
            if (go == null)
                throw new Exception(target + " holds nothing");
            Runner.Tap(go);
            return;
        }
        MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)
            ?? throw new Exception("no handler " + target);
        ParameterInfo[] ps = method.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            values[i] = pt.IsEnum ? Enum.Parse(pt, args[i]) : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
        }
        method.Invoke(owner, values);
    }

    // UnitySendMessage: Method(text) on the components of the object of that name.
    private static void Send(string objectName, string method, string text)
    {
        GameObject go = Runner.Find(objectName) ?? throw new Exception("no object " + objectName);
        foreach (Component c in go.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
            if (m != null)
                m.Invoke(c, new object[] { text });
        }
    }

    private static void Show()
    {
        foreach (Text t in Components(typeof(Text)).Cast<Text>())
        {
            if (t.enabled)
                Console.WriteLine(PathOf(t.transform) + ": " + t.text);
        }
    }

    // The active components of that type, in hierarchy order.
    private static IEnumerable<Component> Components(Type type)
    {
        foreach (GameObject root in Runner.Roots())
        {
            foreach (Component c in root.GetComponentsInChildren(type, false))
            {
                Behaviour b = c as Behaviour;
                if (c.gameObject.activeInHierarchy && (b == null || b.enabled))
                    yield return c;
            }
        }
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private static Type FindType(string name, bool required = true)
    {
        foreach (Assembly a in new[] { game, typeof(Runner).Assembly })
        {
            Type t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t != null)
                return t;
        }
        if (required)
            throw new Exception("no type " + name);
        return null;
    }
}
