// Stand-in for UnityEngine.Application, RuntimePlatform, SystemLanguage, SystemInfo and Handheld
// (Unity engine): an Android device whose data folder is SNAKEBALLS_DATA (else ~/.snakeballs) and
// whose language follows the process culture. OpenURL, screenshots and vibration are logged.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }

    // Unity's order.
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        // The last URL given to OpenURL (null if none since boot).
        public static string LastURL;

        private static void ResetForBoot()
        {
            LastURL = null;
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        // zh-* cultures read as ChineseSimplified, everything else as English.
        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English; }
        }

        // The folder that holds the game's Resources folder.
        public static string dataPath
        {
            get { return Path.GetDirectoryName(Resources.Folder); }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SNAKEBALLS_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".snakeballs");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            LastURL = url;
            Debug.Log("OpenURL " + url);
        }

        // Nothing is rendered, so no picture is taken: the call is logged.
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("CaptureScreenshot " + filename);
        }
    }

    public static class SystemInfo
    {
        // A random id made once and kept in device-id.txt in the data folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(path))
                {
                    string id = File.ReadAllText(path).Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
                string made = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, made);
                return made;
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }
}
