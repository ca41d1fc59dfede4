/*
 * Loads one language's column of a localization CSV from Resources into a dictionary from key to
 * text. The dictionary is held by a singleton that is created on first use, and static GetString
 * serves lookups from it. First access sets the language from the device language, saves it to
 * PlayerPrefs and reads the data. ManualSetLanguage switches the language, rereads the data and
 * raises the static Localization event so subscribers can refresh their text. GetLanguageAB maps a
 * SystemLanguage to a column header code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 本地化管理类
/// 单例模式+观察者模式
/// </summary>
public class ZHLocalization  {
    //定义本地化委托
    public delegate void LocalizationEvent();
    //定义本地化事件
    public static LocalizationEvent Localization;

    /// <summary>
    /// 记录当前语言
    /// </summary>
    SystemLanguage language = SystemLanguage.Chinese;
    //保存使用键
    const string KEY_CODE = "KEY";
    //保存使用的本地语言
    const string SAVE_KEY = "LANGUAGE_KEY";
    //本地化文件路径和名称
    const string FILE_PATH = "Localization/localization";
    /// <summary>
    /// 中国大陆
    /// </summary>
    public const string LANGUAGE_CHINESE_SP = "CN";
    /// <summary>
    /// Column code for Traditional Chinese.
    /// </summary>
    public const string LANGUAGE_CHINESE_TR = "TR";
    /// <summary>
    /// 英语
    /// </summary>
    public const string LANGUAGE_ENGLISH = "EN";
    /// <summary>
    /// 日语
    /// </summary>
    public const string LANGUAGE_JAPANESE = "JP";
    /// <summary>
    /// 法文
    /// </summary>
    public const string LANGUAGE_FRENCH = "FR";
    /// <summary>
    /// 德语
    /// </summary>
    public const string LANGUAGE_GERMAN = "GE";
    /// <summary>
    /// 意大利
    /// </summary>
    public const string LANGUAGE_ITALY = "IT";
    /// <summary>
    /// 韩文
    /// </summary>
    public const string LANGUAGE_KOREA = "KR";
    /// <summary>
    /// 俄语
    /// </summary>
    public const string LANGUAGE_RUSSIA = "RU";
    /// <summary>
    /// 西班牙文
    /// </summary>
    public const string LANGUAGE_SPANISH = "SP";
    /// <summary>
    /// 阿拉伯
    /// </summary>
    public const string LANGUAGE_ARABIC = "AR";
    /// <summary>
    /// 葡萄牙
    /// </summary>
    public const string LANGUAGE_PORTUGUESE = "PG";
    /// <summary>
    /// 荷兰
    /// </summary>
    public const string LANGUAGE_DUTCH = "DT";
    /// <summary>
    /// 土耳其
    /// </summary>
    public const string LANGUAGE_TURKISH = "TK";
    /// <summary>
    /// 泰语
    /// </summary>
    public const string LANGUAGE_THAI = "TA";
    /// <summary>
    /// 越南语
    /// </summary>
    public const string LANGUAGE_VIETNAMESE = "VN";
    /// <summary>
    /// 印度尼西亚
    /// </summary>
    public const string LANGUAGE_INDONESIAN = "IN";
    /// <summary>
    /// 保存本地化文本
    /// </summary>
    Dictionary<string, string> textData = new Dictionary<string, string>();
 
    #region 单例模式
    /// <summary>
    /// Backing field of the singleton; it is never cleared.
    /// </summary>
    private static ZHLocalization instance;//实例
    private static ZHLocalization mInstance {
        get {
            // The instance is assigned before Init runs, so the mInstance calls inside Init get
            // this same object and do not recurse.
            if (instance == null) {
                instance = new ZHLocalization();
                instance.Init();
            }
            return instance;
        }
    }
    #endregion


    /// <summary>
    /// 获取当前本地化类中language的值（即当前设备语言的）
    /// </summary>
    /// <returns>The AB.</returns>
    public static string GetLanguageAB(SystemLanguage language)
    {
        // Maps a device language to a CSV column header code; languages without a case of their
        // own fall back to CN, and several languages share another language's code, such as
        // Afrikaans using EN.
        switch (language)
        {
            case SystemLanguage.Afrikaans: return LANGUAGE_ENGLISH;
            case SystemLanguage.Arabic: return LANGUAGE_ARABIC;
            case SystemLanguage.Basque: return LANGUAGE_ENGLISH;
            case SystemLanguage.Belarusian: return LANGUAGE_ENGLISH;
            case SystemLanguage.Bulgarian: return LANGUAGE_ENGLISH;
            case SystemLanguage.Catalan: return LANGUAGE_ENGLISH;
            case SystemLanguage.Chinese: return LANGUAGE_CHINESE_SP;
            case SystemLanguage.ChineseSimplified: return LANGUAGE_CHINESE_SP;
            case SystemLanguage.ChineseTraditional: return LANGUAGE_CHINESE_TR;
            case SystemLanguage.Czech: return LANGUAGE_DUTCH;
            case SystemLanguage.Danish: return LANGUAGE_DUTCH;
            case SystemLanguage.Dutch: return LANGUAGE_DUTCH;
            case SystemLanguage.English: return LANGUAGE_ENGLISH;
            case SystemLanguage.Estonian: return LANGUAGE_ENGLISH;
            case SystemLanguage.Faroese: return LANGUAGE_ENGLISH;
            case SystemLanguage.Finnish: return LANGUAGE_ENGLISH;
            case SystemLanguage.French: return LANGUAGE_FRENCH;
            case SystemLanguage.German: return LANGUAGE_GERMAN;
            case SystemLanguage.Greek: return LANGUAGE_INDONESIAN;
            case SystemLanguage.Hebrew: return LANGUAGE_INDONESIAN;
            case SystemLanguage.Icelandic: return LANGUAGE_INDONESIAN;
            case SystemLanguage.Indonesian: return LANGUAGE_INDONESIAN;
            case SystemLanguage.Italian: return LANGUAGE_ITALY;
            case SystemLanguage.Japanese: return LANGUAGE_JAPANESE;
            case SystemLanguage.Korean: return LANGUAGE_KOREA;
            case SystemLanguage.Latvian: return LANGUAGE_PORTUGUESE;
            case SystemLanguage.Lithuanian: return LANGUAGE_PORTUGUESE;
            case SystemLanguage.Norwegian: return LANGUAGE_PORTUGUESE;
            case SystemLanguage.Polish: return LANGUAGE_PORTUGUESE;
            case SystemLanguage.Portuguese: return LANGUAGE_PORTUGUESE;
            case SystemLanguage.Romanian: return LANGUAGE_ENGLISH;
            case SystemLanguage.Russian: return LANGUAGE_RUSSIA;
            case SystemLanguage.SerboCroatian: return LANGUAGE_ENGLISH;
            case SystemLanguage.Slovak: return LANGUAGE_ENGLISH;
            case SystemLanguage.Slovenian: return LANGUAGE_ENGLISH;
            case SystemLanguage.Spanish: return LANGUAGE_SPANISH;
            case SystemLanguage.Swedish: return LANGUAGE_THAI;
            case SystemLanguage.Thai: return LANGUAGE_THAI;
            case SystemLanguage.Turkish: return LANGUAGE_TURKISH;
            case SystemLanguage.Ukrainian: return LANGUAGE_VIETNAMESE;
            case SystemLanguage.Unknown: return LANGUAGE_ENGLISH;
            case SystemLanguage.Vietnamese: return LANGUAGE_VIETNAMESE;
            default:
                return LANGUAGE_CHINESE_SP;
        }
    }
    /// <summary>
    /// 读取CSV文件数据
    /// </summary>
    private void ReadData()
    {
        //清空之前保存的数据
        textData.Clear();
        //获取文件路径,该文件的路径为  工程目录/Assets/Resource/Localization/localizetion.csv
        string path = UnityEngine.Application.dataPath + "/Resources" + "/" + FILE_PATH + ".csv";
        //加载CSV文件里的内容
        string content = (Resources.Load(FILE_PATH,typeof(TextAsset)) as TextAsset).text;
        // When the localization asset is missing, Resources.Load and the as-cast both yield null,
        // so the .text access above throws before this line.
        ZHCSVLoader csvLoader = new ZHCSVLoader();
        //读取csv文件里的数据
        csvLoader.ReadMultiLine(content);
        //查找语言所在列
        int column = csvLoader.GetFirstIndexAtRow(GetLanguageAB(language), 0);
        // -1 means the language code was not found in header row 0; textData then stays empty and
        // every GetString returns the [NoDefine] fallback.
        if(column == -1)
        {
            Debug.Log("未读取到" + language + "任何数据，请检查配置表");
            return;
        }

        // The loop starts at 0, so the header row is stored too; Dictionary.Add throws on a
        // repeated key, which aborts the load at that row.
        int row = csvLoader.GetRow();
        //将第一列(Key)和所在列(语言)的数据作为键值对存放
        for (int i = 0; i < row; i++)
        {
            textData.Add(csvLoader.GetValueAt(0,i),csvLoader.GetValueAt(column,i));
        }
    }
    /// <summary>
    /// 设置当前语言本地化
    /// </summary>
    /// <param name="language">Language.</param>
    private void SetLanguage(SystemLanguage language)
    {
        this.language = language;
         // The saved language name is not read back when loading, because Init always passes
         // Application.systemLanguage.
         PlayerPrefs.SetString(SAVE_KEY, language.ToString());
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Runs only once, from the mInstance getter.
        mInstance.SetLanguage(Application.systemLanguage);
        mInstance.ReadData();//读取数据
    }
    /// <summary>
    /// 手动设置语言
    /// </summary>
    /// <param name="setLanguage">Set language.</param>
    public static void ManualSetLanguage(SystemLanguage setLanguage)
    {
        // Data is reread for the new language before listeners are notified, so handlers that call
        // GetString get the new text.
        mInstance.SetLanguage(setLanguage);
        mInstance.ReadData();//读取数据
        TriggerOnLocalization();
    }
    #region 对外方法
    /// <summary>
    /// 获取显示的文本
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="key">Key.</param>
    public static string GetString(string key) {
        // Keys must match exactly, because the dictionary uses the default case-sensitive string
        // comparison.
        if (mInstance.textData.ContainsKey(key))
        {
            // Literal backslash-n sequences from the CSV become real line breaks; the result is
            // stored back, so each key is converted only once.
            if (mInstance.textData[key].Contains("\\n"))
            {
                mInstance.textData[key] = mInstance.textData[key].Replace("\\n", "\n");
            }
            return mInstance.textData[key];
        }

        // An unknown key returns a visible placeholder, [NoDefine] followed by the key, instead of
        // throwing.
        return "[NoDefine]" + key;
    }

    /// <summary>
    /// 触发本地化事件
    /// </summary>
    public static void TriggerOnLocalization()
    {
        // The null check is needed because invoking a delegate that has no subscribers throws
        // NullReferenceException.
        if (Localization != null)
        {
            Localization();
        }
    }
    #endregion
}
