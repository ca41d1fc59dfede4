/*
 * Loads skin definitions from an XML TextAsset in Resources into a list held by a singleton that
 * is created on first use. It also works out each skin's display sizes and spacing from its kind,
 * type and body count. SkinConfig.Instance builds and loads the list on first access. Each
 * SkinInfo computes its sizes in its own constructor, so every entry is complete as soon as it is
 * added.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SkinConfig
{
    private static SkinConfig instance;
    public List<SkinInfo> Infos;
    private SkinConfig()
    {
        Infos = new List<SkinInfo>();
        LoadSkinInfo();
    }

    /// <summary>
    /// The instance is created on first access and never replaced; because LoadSkinInfo is public,
    /// calling it again would append a second copy of every skin.
    /// </summary>
    public static SkinConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SkinConfig();
            }
            return instance;
        }
        
    }

    /// <summary>
    /// 加载皮肤数据
    /// </summary>
    public void LoadSkinInfo()
    {
        Debug.Log("加载信息");
        XmlDocument doc = new XmlDocument(); //加载数据集加载  还可以加载信息文本，以及流文本方式加载
        // With a null XmlResolver the document does not resolve external entities or DTDs.
        doc.XmlResolver = null;
        // Resources.Load returns null for a missing asset, and reading .text then throws, so the
        // whole config fails to load.
        TextAsset textAsset = (TextAsset)Resources.Load("Skin/SkinInfo");
        doc.LoadXml(textAsset.text);

        // This absolute XPath matches only Skins elements directly under a SkinInfo root element.
        XmlNodeList nodeList = doc.DocumentElement.SelectNodes("/SkinInfo/Skins");//指定从哪一个子节点加载，这个类似于sql语句
        foreach (XmlElement element in nodeList)
        {
            // Every child of Skins is cast to XmlElement, so a child of another kind, such as an
            // XML comment, throws InvalidCastException.
            foreach (XmlElement skin in element.ChildNodes)
            {
                // int.Parse and Enum.Parse throw on a missing or malformed attribute, which aborts
                // the load part way through; Enum.Parse is case-sensitive here.
                int skinIndex = int.Parse(skin.GetAttribute("SkinIndex"));
                int skinPrice = int.Parse(skin.GetAttribute("SkinPrice"));
                string skinDes = skin.GetAttribute("SkinDescribe");
                SkinGetWay skinGetWay = (SkinGetWay)System.Enum.Parse(typeof(SkinGetWay), skin.GetAttribute("SkinGetWay"));
                SkinKind skinKind = (SkinKind)System.Enum.Parse(typeof(SkinKind), skin.GetAttribute("SkinKind"));
                SkinType skinType = (SkinType)System.Enum.Parse(typeof(SkinType), skin.GetAttribute("SkinType"));
                int count = int.Parse(skin.GetAttribute("BodyElementCount"));
                Infos.Add(new SkinInfo(skinIndex, skinPrice, skinDes, skinGetWay, skinKind, count, skinType));
            }
            // The break stops after the first Skins element, so any later Skins elements are
            // ignored.
            break;
        }
    }
}


/// <summary>
/// All properties except Spacing have private setters; the constructor stores the config values and
/// then derives the sizes from them.
/// </summary>
public class SkinInfo
{
    /// <summary>
    /// Unlike the other members, Spacing can be written from outside.
    /// </summary>
    public float Spacing;
    /// <summary>
    /// 皮肤价格
    /// </summary>
    public int skinPrice { get; private set; }
    /// <summary>
    /// 皮肤编号
    /// </summary>
    public int skinIndex { get; private set; }
    /// <summary>
    /// 皮肤描述
    /// </summary>
    public string skinDes { get; private set; }
    /// <summary>
    /// 皮肤是否锁定
    /// </summary>
    public bool isLocked { get; private set; }
    /// <summary>
    /// 皮肤的获取方式
    /// </summary>
    public SkinGetWay skinGetWay { get; private set; }
    /// <summary>
    /// 皮肤类型
    /// </summary>
    public SkinKind skinKind { get; private set; }
    /// <summary>
    /// 身体部分块数
    /// </summary>
    public int bodyElementCount { get; private set; }
    /// <summary>
    /// 皮肤类别（长短脸，滑稽皮肤，其他皮肤）
    /// </summary>
    public SkinType skinType { get; private set; }
    /// <summary>
    /// 皮肤头的尺寸
    /// </summary>
    public Vector2 HeadSizeDelta { get; private set; }
    /// <summary>
    /// 皮肤身体尺寸
    /// </summary>
    public Vector2 BodySizeDelta { get; private set; }

    public SkinInfo(int skinIndex, int skinPrice, string skinDes, SkinGetWay skinGetWay, SkinKind skinKind,int elementCount, SkinType skinType)
    {
        this.skinIndex = skinIndex;
        this.skinPrice = skinPrice;
        this.skinDes = skinDes;
        this.skinGetWay = skinGetWay;
        this.skinKind = skinKind;
        this.bodyElementCount = elementCount;
        this.skinType = skinType;
        LoadGameConfig();
    }
    /// <summary>
    /// Starts from defaults of 0.4 spacing and 70x70 head and body, then overrides them by kind;
    /// BodySizeDelta keeps its default in every case, and kinds with no case keep all the defaults.
    /// </summary>
    public void LoadGameConfig()
    {
        Spacing = 0.4f;
        HeadSizeDelta = new Vector2(70f, 70f);
        BodySizeDelta = new Vector2(70f, 70f);

        switch (skinKind)
        {

            // The Same kind only widens the spacing to 0.55; the head stays 70x70.
            case SkinKind.Same:
                Spacing = 0.55f;
                HeadSizeDelta = new Vector2(70f, 70f);
                break;
            case SkinKind.HeadBigger:
            case SkinKind.HeadBiggerAndTail:
                // Both head-bigger kinds use a fixed head size per skin type, and any type not
                // listed falls back to 157x115.
                switch (skinType)
                {
                    case SkinType.BFX:
                        HeadSizeDelta = new Vector2(145.1f, 94.3f);
                        break;
                    case SkinType.CR:
                        HeadSizeDelta = new Vector2(145.6f, 81.6f);
                        break;
                    case SkinType.GTX:
                        HeadSizeDelta = new Vector2(154.6f, 81.9f);
                        break;
                    case SkinType.MLA:
                        HeadSizeDelta = new Vector2(185.6f, 101.5f);
                        break;
                    case SkinType.SDX:
                        HeadSizeDelta = new Vector2(145.1f, 81.9f);
                        break;
                    case SkinType.YYT1:
                        HeadSizeDelta = new Vector2(137.3f, 118.5f);
                        break;
                    case SkinType.YYT2:
                        HeadSizeDelta = new Vector2(137.3f, 127f);
                        break;
                    case SkinType.ZZX:
                        HeadSizeDelta = new Vector2(145.1f, 91.9f);
                        break;
                    default:
                        HeadSizeDelta = new Vector2(157f, 115f);
                        break;
                }
                break;
            case SkinKind.HeadBodySame:
                // For example, a body of 9 elements keeps a 70x70 head, or 77.8x70 for XK and
                // 72x70 for XAX, while any other count gives a 90x90 head.
                if (bodyElementCount != 9)
                {
                    HeadSizeDelta = new Vector2(90f, 90f);
                }
                else
                {
                    HeadSizeDelta = new Vector2(70f, 70f);
                    if (skinType == SkinType.XK)
                    {
                        HeadSizeDelta = new Vector2(77.8f, 70f);
                    }
                    else if (skinType == SkinType.XAX)
                    {
                        HeadSizeDelta = new Vector2(72f, 70f);
                    }
                }
                break;
            default:
                break;
        }
    }
}
