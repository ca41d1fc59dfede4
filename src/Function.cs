/*
 * Static helpers for file work in a Unity project. They delete a folder's contents, delete one
 * file, strip ".svn" folders, copy folders and files, edit the "android:value" of "meta-data"
 * elements in an XML file, and read or append text files line by line. Each method stands alone
 * and keeps no state between calls. The delete helpers clear read-only attributes first. LoadFile
 * and CreateFile join path and name with "//".
 */
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// 函数助手
/// </summary>
public class Function
{
    /// <summary>
    /// 只能删除里面的内容——文件或者文件夹
    /// </summary>
    /// <param name="dir"></param>
    public static void DeleteFolder(string dir)
    {

        // Only the entries under dir are removed; dir itself stays. Subfolders are emptied by
        // recursion and then deleted.
        foreach (string d in Directory.GetFileSystemEntries(dir))
        {
            if (File.Exists(d))//如果是文件 直接删除
            {
                // An entry whose full path contains "svn" ends the whole method through return. It
                // does not just skip that entry, so the entries listed after it are left in place.
                if (d.Contains("svn"))
                {
                    return;
                }
                FileInfo fi = new FileInfo(d);
                // Attributes.ToString() gives a comma-separated flag list such as "ReadOnly,
                // Archive", so the substring test finds the flag inside combined values. Resetting
                // to Normal lets File.Delete remove the file, since File.Delete refuses read-only
                // files.
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
                File.Delete(d);
            }
            else//如果是文件夹 判断 然后删除
            {
                if (d.Contains("svn"))
                {
                    return;
                }
                DirectoryInfo diInfo = new DirectoryInfo(d);
                // The folder is emptied first because Directory.Delete without the recursive flag
                // throws on a non-empty folder.
                if (diInfo.GetFileSystemInfos().Length != 0)
                {
                    DeleteFolder(diInfo.FullName);
                }
                Directory.Delete(d);
            }

        }
    }
    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="fileNameDir"></param>
    public static void DeleteFile(string fileNameDir)
    {
        Debug.Log(fileNameDir);
        if (File.Exists(fileNameDir))
        {
            Debug.Log("DeleteFile");
            FileInfo fi = new FileInfo(fileNameDir);
            if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
            {
                fi.Attributes = FileAttributes.Normal;
            }
            File.Delete(fileNameDir);
        }
    }
    /// <summary>
    /// 删除所有svn文件
    /// </summary>
    /// <param name="path"></param>
    public static void FindAllSVNFolder(string path)
    {
        // Only subdirectories of path are tested, so path itself is never removed, even if it ends
        // in ".svn".
        string[] dirs = Directory.GetDirectories(path);
        foreach (string dir in dirs)
        {
            // Recursion comes before the check, so nested .svn folders go first, and each match is
            // removed with everything in it, its read-only files cleared first.
            FindAllSVNFolder(dir);
            if (dir.EndsWith(".svn"))
            {
                DirectoryInfo dirinfo = new DirectoryInfo(dir);
                dirinfo.Attributes = FileAttributes.Normal;
                foreach (FileInfo fi in dirinfo.GetFiles("*", SearchOption.AllDirectories))
                {
                    fi.Attributes = FileAttributes.Normal;
                }
                Directory.Delete(dir, true);
                Debug.Log(dir);
            }
        }
    }
    /// <summary>
    /// 拷贝文件夹
    /// </summary>
    /// <param name="sourcePath"></param>
    /// <param name="destinationPath"></param>
    public static void CopyDirectory(string sourcePath, string destinationPath)
    {
        DirectoryInfo sourceDir = new DirectoryInfo(sourcePath);

        // The destination may already exist. A same-named file inside it makes File.Copy throw,
        // because no overwrite flag is passed.
        if (!Directory.Exists(destinationPath))
        {
            Directory.CreateDirectory(destinationPath);
        }

        FileSystemInfo[] fileinfos = sourceDir.GetFileSystemInfos();

        foreach (FileSystemInfo fileinfo in fileinfos)
        {
            string name = Path.Combine(destinationPath, fileinfo.Name);
            if (fileinfo is FileInfo)  
            {
                File.Copy(fileinfo.FullName,name);
            }
            else
            {
                // The subfolder is created before the recursive call, and that call would create
                // it anyway if it were missing.
                Directory.CreateDirectory(name);

                CopyDirectory(fileinfo.FullName, name);
            }
        }

    }
    /// <summary>
    /// 拷贝文件
    /// </summary>
    /// <param name="sourcePath"></param>
    /// <param name="destinationPath"></param>
    public static void CopyFile(string sourcePath,string destinationPath)
    {
        // A missing source is skipped silently. An existing destination file makes File.Copy
        // throw.
        if (File.Exists(sourcePath))
        {
            File.Copy(sourcePath,destinationPath);
        }
    }

    /// <summary>
    /// 更改XML
    /// </summary>
    /// <param name="xmlPath">xml路径</param>
    /// <param name="searchName">value值所属的name值</param>
    /// <param name="changeValue">更改的value值</param>
    public static void UpdateXML(string xmlPath,string searchName,string changeValue)
    {
        if (File.Exists(xmlPath))
        {
            XmlDocument xml = new XmlDocument();
            // With no resolver, external resources such as DTDs referenced by the file are not
            // fetched while loading.
            xml.XmlResolver = null;
            xml.Load(xmlPath);
            foreach (XmlElement data in xml.GetElementsByTagName("meta-data"))
            {
                // GetAttribute matches the qualified name "android:name" as written. For example,
                // with searchName "X", the element <meta-data android:name="X" android:value="1"/>
                // gets changeValue as its android:value. Every matching element is changed, and
                // the file is saved even when nothing matched.
                if (data.GetAttribute("android:name") ==searchName)
                {
                    data.SetAttribute("android:value",changeValue);

                }
            }
            xml.Save(xmlPath);
        }
    }

    /// <summary>
    /// 读文件
    /// </summary>
    /// <param name="path">路径</param>
    /// <param name="name">文件名</param>
    public static ArrayList LoadFile(string path, string name)
    {
        //使用流的形式读取
        StreamReader sr = null;
        try
        {
            // Any failure to open the file, such as a missing file or a bad path, returns null
            // rather than an empty list, so callers must check for null. For example, path "a" and
            // name "b.txt" open "a//b.txt".
            sr = File.OpenText(path + "//" + name);
        }
        catch (System.Exception)
        {
            return null;
        }
        string line;
        ArrayList arrlist = new ArrayList();
        // Each line is stored without its line terminator. An empty file gives an empty list.
        while ((line = sr.ReadLine()) != null)
        {
            arrlist.Add(line);//一行一行的读取
        }
        sr.Close();
        sr.Dispose();
        return arrlist;
    }
    /// <summary>
    /// 写文件
    /// </summary>
    /// <param name="path">路径</param>
    /// <param name="name">文件名</param>
    /// <param name="info">写入的内容</param>
    public static void CreateFile(string path, string name, string info)
    {
        //文件流信息
        StreamWriter sw;
        FileInfo fi = new FileInfo(path + "//" + name);
        // An existing file is appended to, so repeated calls add one line each. WriteLine ends
        // info with a line terminator.
        if (!fi.Exists)
        {
            //如果此文件不存在则创建
            sw = fi.CreateText();
        }
        else
        {
            //如果此文件存在则打开
            sw = fi.AppendText();
        }
        //以行的形式写入信息
        sw.WriteLine(info);
        //关闭流
        sw.Close();
        //销毁流
        sw.Dispose();
    }
}
