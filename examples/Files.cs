// files <folder>
// Runs Function's file helpers in the folder given (made if missing) and prints what each leaves. It deletes
// only what it made there: project/ (a small tree with .svn folders), copy/ and log-copy.txt.
using System;
using System.IO;
using System.Linq;

internal static class Files
{
    /// <summary>
    /// Returns 1 after printing usage when no folder is given. Otherwise it builds the tree, runs
    /// the helpers in the order shown and returns 0. The order matters: copy/ is made before it is
    /// stripped of .svn folders and then deleted.
    /// </summary>
    public static int Run(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: files <folder>");
            return 1;
        }
        // The full path makes every later path absolute, with a relative argument resolved against
        // the current directory.
        string root = Path.GetFullPath(args[0]);
        string project = Path.Combine(root, "project");
        string copy = Path.Combine(root, "copy");
        string manifest = Path.Combine(project, "AndroidManifest.xml");
        // CreateDirectory makes all missing parents, so this one call also creates project/ and
        // Assets/Scripts/. It does not fail when they exist already.
        Directory.CreateDirectory(Path.Combine(project, "Assets", "Scripts", ".svn"));
        Directory.CreateDirectory(Path.Combine(project, ".svn"));
        File.WriteAllText(Path.Combine(project, "Assets", "Scripts", "Main.cs"), "class Main {}\n");
        File.WriteAllText(Path.Combine(project, "Assets", "Scripts", ".svn", "entries"), "12\n");
        File.WriteAllText(Path.Combine(project, ".svn", "entries"), "12\n");
        // The second meta-data entry, OTHER, gives UpdateXML's printed result a line it is not
        // asked to touch.
        File.WriteAllText(manifest, "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\">\n  <application>\n"
            + "    <meta-data android:name=\"UMENG_CHANNEL\" android:value=\"default\" />\n    <meta-data android:name=\"OTHER\" android:value=\"kept\" />\n"
            + "  </application>\n</manifest>\n");
        List("made project", project);

        Console.WriteLine("> CreateFile log.txt, twice");
        // Two calls with different text, so the LoadFile line below shows what the second call
        // left in log.txt.
        Function.CreateFile(root, "log.txt", "a line");
        Function.CreateFile(root, "log.txt", "another line");
        Console.WriteLine("LoadFile log.txt: " + string.Join(" | ", Function.LoadFile(root, "log.txt").ToArray()));
        // The null test comes before any use of the result, so a missing file prints "null"
        // instead of failing on ToArray.
        Console.WriteLine("LoadFile missing.txt: " + (Function.LoadFile(root, "missing.txt") == null ? "null" : "a list"));

        Console.WriteLine("> UpdateXML UMENG_CHANNEL = example");
        Function.UpdateXML(manifest, "UMENG_CHANNEL", "example");
        Console.WriteLine(File.ReadAllText(manifest).TrimEnd());

        Console.WriteLine("> CopyFile log.txt log-copy.txt");
        Function.CopyFile(Path.Combine(root, "log.txt"), Path.Combine(root, "log-copy.txt"));
        Console.WriteLine("log-copy.txt: " + File.ReadAllText(Path.Combine(root, "log-copy.txt")).TrimEnd().Replace("\n", " | "));
        // The second copy targets a file that now exists. Going through Try, any exception is
        // printed and the run goes on.
        Try("CopyFile log.txt log-copy.txt again", () => Function.CopyFile(Path.Combine(root, "log.txt"), Path.Combine(root, "log-copy.txt")));
        Console.WriteLine("> DeleteFile log-copy.txt");
        Function.DeleteFile(Path.Combine(root, "log-copy.txt"));
        Console.WriteLine("log-copy.txt there: " + File.Exists(Path.Combine(root, "log-copy.txt")));

        Try("CopyDirectory project copy", () => Function.CopyDirectory(project, copy));
        List("copy", copy);
        Try("CopyDirectory project copy again", () => Function.CopyDirectory(project, copy));
        Console.WriteLine("> FindAllSVNFolder copy");
        Function.FindAllSVNFolder(copy);
        List("copy", copy);
        Console.WriteLine("> DeleteFolder copy");
        Function.DeleteFolder(copy);
        List("copy", copy);
        Console.WriteLine("> DeleteFolder project (stops at the first entry whose path holds \"svn\")");
        Function.DeleteFolder(project);
        List("project", project);
        return 0;
    }

    private static void List(string what, string dir)
    {
        // Lists the entries recursively, relative to dir, with a trailing "/" on folders. An
        // ordinal sort keeps the output order fixed; for example, project/.svn/entries appears as
        // .svn/entries.
        string[] entries = Directory.GetFileSystemEntries(dir, "*", SearchOption.AllDirectories).Select(e => Path.GetRelativePath(dir, e) + (Directory.Exists(e) ? "/" : "")).OrderBy(e => e, StringComparer.Ordinal).ToArray();
        Console.WriteLine(what + ": " + (entries.Length == 0 ? "(empty)" : string.Join(" ", entries)));
    }

    /// <summary>
    /// Prints the step, runs it, and prints an exception's type and message in place of letting it
    /// end Run.
    /// </summary>
    private static void Try(string what, Action call)
    {
        Console.WriteLine("> " + what);
        try
        {
            call();
        }
        catch (Exception e)
        {
            Console.WriteLine("=> threw " + e.GetType().Name + ": " + e.Message);
        }
    }
}
