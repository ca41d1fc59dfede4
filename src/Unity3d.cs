/*
 * Several Unity UI components and a static PlayerPrefs store live here. NiuDanSkin loads per-skin
 * sprites from Resources into an array of Image parts, then sizes and places each part according
 * to the skin kind and element count. After that it starts looping sideways DOTween path tweens on
 * the parts, one after another. PrefData seeds default keys on Awake, resets the daily ad count
 * when the day-of-month changes, and exposes static accessors for coins, skins, ad removal and
 * game themes. NoAdButton writes purchase results from TJSDKBase callbacks into PrefData,
 * PKListener maps the Android back key to an action by a shared static state, and the two
 * challenge views fill text from ChallengeManager data and forward clicks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using SnakeBalls;

public class NiuDanSkin : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the head. The non-Same kinds write Body[1] to Body[4] directly, and T holds five
    /// tweens, so those paths expect five parts.
    /// </summary>
    public Image[] Body;

    [Header("头比身体大的皮肤")]
    public Vector2[] BigHeadDelta;//身体对应的数据
    public Vector3[] HBdyPosition;



    [Header("头跟身体一样大的皮肤")]
    public Vector2[] NormalHeadDelta;
    public Vector3[] NBdyPosition;

    [Header("简单皮肤")]
    public Vector2 NormalSizeDelta;
    public Vector3 FirstPosition;
    public float BodySpacing;


    public int SkinIndex;
    public string SkinDes;
    public bool IsLocked;
    public SkinGetWay skinGetWay;

    //DOTween组件
    public Tween[] T = new Tween[5];

    //身体元素种类
    public SkinKind skinKind;

    //body元素数量
    public int BodyElementCount;

    //皮肤类型
    public SkinType skinType;

    /// <summary>
    /// LoadSprite must run before DoShake because each shake tween captures the part's current
    /// local y and z when it is built. The positions set by UpdateElement therefore have to be in
    /// place first.
    /// </summary>
    public void Init(int SkinIndex, int SkinPrice, string SkinDes, SkinGetWay skinGetWay, SkinKind SkinKind,int ElementCount,SkinType skinType)
    {
        this.SkinIndex = SkinIndex;
        this.SkinDes = SkinDes;
        this.skinGetWay = skinGetWay;
        this.skinKind = SkinKind;
        this.BodyElementCount = ElementCount;

        this.skinType = skinType;
        LoadSprite();
        DoShake();
        
    }

    public void LoadSprite()
    {
        // Sprites are loaded from Resources under Skin/Sprite/<SkinIndex>/. The head sprite goes
        // in first and every kind below keeps it on part 0.
        Body[0].sprite = Resources.Load<Sprite>("Skin/Sprite/"+SkinIndex+"/head");
        switch (skinKind)
        {
            case SkinKind.Same:
                for (int i = 0; i < Body.Length; i++)
                {
                    // These two checks exclude each other, so each part is assigned and sized
                    // once. With an element count other than 3 every part shows the head sprite;
                    // with 3, parts after the head use sprite "0".
                    if (BodyElementCount != 3)
                    {
                        Body[i].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/head");
                        UpdateElement(Body[i], NormalSizeDelta, FirstPosition - new Vector3(0, BodySpacing * i, 0));
                    }

                    if (BodyElementCount == 3)
                    {
                        if (i == 0)
                        {
                            Body[i].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/head");
                        }
                        else
                        {
                            Body[i].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                        }

                        UpdateElement(Body[i], NormalSizeDelta, FirstPosition - new Vector3(0, BodySpacing * i, 0));
                    }

                    


                }
                break;
            // Count 1 gives all four body parts sprite "0". Count 2 alternates "0" and "1". Count
            // 3 uses "0" on part 1 and "1" on the rest. Any other count leaves the body sprites as
            // they were.
            case SkinKind.HeadBigger:

                if (BodyElementCount == 1)
                {
                    Body[1].sprite = Body[2].sprite = Body[3].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                }

                if (BodyElementCount == 2)
                {
                    Body[1].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[2].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");
                    UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                }

                if (BodyElementCount == 3)
                {
                    Body[1].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[2].sprite = Body[3].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");

                    Vector2 delta = new Vector2(NormalHeadDelta[0].y / Body[0].sprite.rect.height * Body[0].sprite.rect.width, NormalHeadDelta[0].y);

                    UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                }


                // Body width is derived from the target height while keeping the sprite's aspect
                // ratio. For example, height 60 with a 40x80 sprite rect gives width 60/80*40 =
                // 30, so the size is (30,60). The sprite must already be set, so this depends on
                // the branches above.
                for (int i = 1; i < Body.Length; i++)
                {
                    Vector2 delta = new Vector2(NormalHeadDelta[1].y / Body[i].sprite.rect.height * Body[i].sprite.rect.width, NormalHeadDelta[1].y);

                    UpdateElement(Body[i], delta, HBdyPosition[i]);
                }


                break;

            case SkinKind.HeadBodySame:

                if (BodyElementCount == 1)
                {
                    Body[1].sprite = Body[2].sprite = Body[3].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    UpdateElement(Body[0], NormalHeadDelta[0], NBdyPosition[0]);
                }

                if (BodyElementCount == 2)
                {
                    Body[1].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[2].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");
                    UpdateElement(Body[0], NormalHeadDelta[0], NBdyPosition[0]);
                }

                if (BodyElementCount == 3)
                {
                    Body[1].sprite = Body[2].sprite = Body[3].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");

                    // With three elements, the head size ignores NormalHeadDelta[0] and uses a
                    // fixed square: 85 for YYT2 and 78 for every other type.
                    if (skinType == SkinType.YYT2)
                    {
                        UpdateElement(Body[0], new Vector2(85, 85), NBdyPosition[0]);
                    }
                    else
                    {
                        UpdateElement(Body[0], new Vector2(78, 78), NBdyPosition[0]);
                    }


                }

                // Every body part gets the same NormalHeadDelta[1] size, with no aspect-ratio
                // adjustment; only the positions differ per index.
                for (int i = 1; i < Body.Length; i++)
                {
                    UpdateElement(Body[i], NormalHeadDelta[1], NBdyPosition[i]);
                }
                break;


            // The last part takes the "end" sprite. Count 1 fills parts 1 to 3 with "0", and count
            // 2 alternates "0"/"1"/"0". All body parts share BigHeadDelta[1] as a fixed size,
            // unlike the aspect-ratio sizing in HeadBigger.
            case SkinKind.HeadBiggerAndTail:
                    Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/end");

                if (BodyElementCount == 1)
                {
                    Body[1].sprite = Body[2].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");

                }

                if (BodyElementCount == 2)
                {

                    Body[1].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[2].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");

                }
                UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                for (int i = 1; i < Body.Length; i++)
                    {
                        UpdateElement(Body[i], BigHeadDelta[1], HBdyPosition[i]);
                    }

                break;
        }
    }

    /// <summary>
    /// The image takes the given size and position.
    /// </summary>
    public void UpdateElement(Image img, Vector2 sizeDelta, Vector3 position)
    {
        // SetNativeSize sets the rect to the sprite's pixel size, and the next line then replaces
        // it, so the passed sizeDelta is what remains.
        img.SetNativeSize();
        img.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        img.transform.localPosition = position;
    }

    public void DoShake()
    {
        // The coroutine is started by name because StopCoroutine with a string only stops
        // coroutines that were started by that same string.
        StartCoroutine("Shake");
    }

    IEnumerator Shake()
    {
        // The wait comes before each tween, so part i starts at (i+1)*0.1 s. With five parts the
        // last starts at 0.5 s, giving a ripple from head to tail.
        for (int i = 0; i < Body.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            ShakeAnim(i);
        }
    }

    void ShakeAnim(int index)
    {

        // The local path swings x to 10, then -10, then 0, while y and z stay at the values
        // captured now; a later move of the part does not update the path. Each loop takes 0.8 s
        // and uses CatmullRom with path resolution 10, and SetLoops(-1) repeats it endlessly.
        T[index] = Body[index].transform.DOLocalPath(new Vector3[]
        {
            new Vector3(10,Body[index].transform.localPosition.y,Body[index].transform.localPosition.z),
            new Vector3(-10,Body[index].transform.localPosition.y,Body[index].transform.localPosition.z),
            new Vector3(0,Body[index].transform.localPosition.y,Body[index].transform.localPosition.z),
        },//位移数组

            0.8f,
            PathType.CatmullRom,
            PathMode.Ignore,
            10).SetEase(Ease.InOutQuad).SetLoops(-1); ;

        T[index].Play();
    }

    /// <summary>
    /// Stopping the coroutine prevents further tweens from starting. The existing tweens are
    /// paused, not killed, and each part is then tweened back to x = 0 over 0.01 s.
    /// </summary>
    public void StopShakeAnim()
    {
        StopCoroutine("Shake");
        for(int i = 0; i < Body.Length; i++)
        {
            T[i].Pause();
        }

        for(int i = 0; i < Body.Length; i++)
        {
            Body[i].transform.DOLocalMoveX(0,0.01f);
        }
    }



}

public class NoAdButton : MonoBehaviour
{

    void Awake()
    {
        // The button hides itself at startup once ad removal is already stored.
        if (PrefData.IsNoAD())
        {
            gameObject.SetActive(false);
        }
    }
    public void NoAd()
    {

        string pri = "1-个";
        // The payment result arrives asynchronously in the callback. Only on success is the flag
        // persisted first, followed by the banner, ad and analytics calls.
        TJSDKBase.Instance.PayAndroid("6", "去除广告", pri, (bool b) => {
            if(b)
            {
                PrefData.RemoveAD();
                TJSDKBase.Instance.CloseBanner();
                TJSDKBase.Instance.SetAwakeTime(999);
                TJSDKBase.Instance.RemoveAd();
                TJSDKBase.Instance.AnalyzeEvent("NO_ADS");
            }
        });

    }

    public void NoAdInGame()
    {
        NoAd();
    }

   

    /// <summary>
    /// This runs the same success steps as NoAd with a different product id, and it also shows a
    /// prompt for both success and failure.
    /// </summary>
    public void Recovery()
    {
        TJSDKBase.Instance.PayAndroid("2", "去除广告", "2元去除广告", (bool b) => {
            if(b)
            {
                PrefData.RemoveAD();
                TJSDKBase.Instance.CloseBanner();
                TJSDKBase.Instance.SetAwakeTime(999);
                TJSDKBase.Instance.RemoveAd();
                TJSDKBase.Instance.AnalyzeEvent("NO_ADS");
                UISceneManager.Instance.PromitMsg("去除广告成功");
            }
            else
            {
                UISceneManager.Instance.PromitMsg("去除广告失败");
            }
        });
    }
}

public class PKListener : MonoBehaviour
{

    /// <summary>
    /// Static, so other code can set the current screen state that the back-key handler reads. Each
    /// Awake resets it to OnStart.
    /// </summary>
    public static GameState State;

    void Awake()
    {
        State = GameState.OnStart;
    }

    void Update()
    {
        // Back-key handling runs only on Android, where Escape is the back button. OnStart quits
        // through the SDK, OnEnd reloads the active scene by name, and every other state ignores
        // the key.
        if(Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                switch (State)
                {
                    case GameState.OnStart:
                        TJSDKBase.Instance.QuitGame();
                        break;
                    case GameState.OnStore:break;
                    case GameState.OnStoreSecond:break;
                    case GameState.OnEnd:
                        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                        break;
                    case GameState.Pause:
                        break;
                    case GameState.Playing:
                        break;
                }
            }
        }
       
    }
}
public class PrefData : MonoBehaviour
{
    /// <summary>
    /// Copied from the stored ADTimes key at the end of Awake, after any daily reset.
    /// </summary>
    public static int ADTimes = 0;
 
    
    /// <summary>
    /// Each default is written only when its key is missing, so values already saved are not
    /// overwritten.
    /// </summary>
    void Awake()
    {
        if (!PlayerPrefs.HasKey("Skin"))
        {
            PlayerPrefs.SetInt("Skin", 0);
        }

        if (!PlayerPrefs.HasKey("Coins"))
        {
            PlayerPrefs.SetInt("Coins", 0);
        }

        if (!PlayerPrefs.HasKey("FirstPay"))
        {
            PlayerPrefs.SetString("FirstPay", "true");
        }

        if (!PlayerPrefs.HasKey("GiftBought"))
        {
            PlayerPrefs.SetString("GiftBought", "have");
        }

        if (!PlayerPrefs.HasKey("payRevive"))
        {
            PlayerPrefs.SetString("payRevive", "no");
        }


        if (!PlayerPrefs.HasKey("Day"))
        {
            PlayerPrefs.SetString("Day", System.DateTime.Now.Day.ToString());
        }

        {
            int day = System.DateTime.Now.Day;

            {
                // Only the day-of-month is compared, with "0" as the fallback. For example, a
                // stored "14" read on the 15th resets ADTimes to 0 and stores "15", while the same
                // day number in a later month causes no reset.
                if (!day.ToString().Equals(PlayerPrefs.GetString("Day","0")))
                {
                    PlayerPrefs.SetInt("ADTimes", 0);
                    PlayerPrefs.SetString("Day", System.DateTime.Now.Day.ToString());
                }

                if (!PlayerPrefs.HasKey("UnlockAll"))
                {
                    PlayerPrefs.SetString("UnlockAll", "false");
                }

                if (!PlayerPrefs.HasKey("IsAdRemove"))
                {
                    PlayerPrefs.SetString("IsAdRemove", "false");
                }

                if(!PlayerPrefs.HasKey("priceMin"))
                {
                    PlayerPrefs.SetInt("priceMin", 200);
                }

                if(!PlayerPrefs.HasKey("skinCountHave"))
                {
                    PlayerPrefs.SetInt("skinCountHave", 1);
                }

                if(!PlayerPrefs.HasKey("GameTheme"))
                {
                    PlayerPrefs.SetString("GameTheme", SnakeBalls.GameTheme.Base.ToString());
                }

                if (!PlayerPrefs.HasKey("GiftPackage"))
                {
                    PlayerPrefs.SetString("GiftPackage","false");
                }

                if(!PlayerPrefs.HasKey("RateState"))
                {
                    PlayerPrefs.SetInt("RateState", 0);
                }

                if(!PlayerPrefs.HasKey("isgame"))
                {
                    PlayerPrefs.SetString("isgame", "true");
                }

                if(!PlayerPrefs.HasKey("shareSate"))
                {
                    PlayerPrefs.SetString("shareSate", "false");
                }

                // Each enum value is cast from its index, which relies on theme values running
                // 0..n-1. The key uses the enum name, for example GameTheme_Base.
                for(int i = 0;i< System.Enum.GetNames(typeof(SnakeBalls.GameTheme)).Length;i++)
                {
                    if (!PlayerPrefs.HasKey("GameTheme_"+(SnakeBalls.GameTheme)i))
                    {
                        PlayerPrefs.SetInt("GameTheme_" + (SnakeBalls.GameTheme)i, 0);
                    }
                }

                // The Base theme is marked unlocked on every Awake, whatever was stored.
                PlayerPrefs.SetInt("UnLockedGameTheme_" + SnakeBalls.GameTheme.Base.ToString(), 1);


                PrefData.ADTimes = PlayerPrefs.GetInt("ADTimes");
            }
        }
    }


    public static void SetPriceMin(int value)
    {
        PlayerPrefs.SetInt("priceMin", value);
    }

    public static void SetPayRevive(string str)
    {
        PlayerPrefs.SetString("payRevive",str);
    }

    public static bool GetPayRevive()
    {
        return PlayerPrefs.GetString("payRevive").Equals("yes");
    }
    public static int GetPriceMin()
    {
        return PlayerPrefs.GetInt("priceMin");
    }

    /// <summary>
    /// The key is "GiftPackage" plus the suffix, so it differs from the plain "GiftPackage" key
    /// that Awake seeds unless str is empty.
    /// </summary>
    public static void SetGiftPackage(string str, string str2)
    {
        PlayerPrefs.SetString("GiftPackage"+str, str2);
    }

    public static bool IsGiftPackage(string str)
    {
        return PlayerPrefs.GetString("GiftPackage" + str).Equals("true");
    }

    /// <summary>
    /// This counts configured skins that are not locked. Because IsLockedSkin writes a default key
    /// for unseen skins, the count can also create keys.
    /// </summary>
    public static int GetSkinHave()
    {
        int count = 0;
        for (int i = 0; i < SkinConfig.Instance.Infos.Count; i++)
        {
            if (!IsLockedSkin(SkinConfig.Instance.Infos[i].skinIndex))
            {
                count += 1;
            }
        }

        return count;
    }
    /// <summary>
    /// Invoked after every AddCoins and ReduceCoins so that subscribers can refresh.
    /// </summary>
    public static System.Action CoinChange;
    public static void AddCoins(int value)
    {
        // This is a read-modify-write on the stored balance. For example, 150 coins plus
        // AddCoins(50) stores 200 and then notifies subscribers.
        PlayerPrefs.SetInt("Coins", GetCoins() + value);
        if (CoinChange != null)
            CoinChange();
    }

    public static void ReduceCoins(int value)
    {
        PlayerPrefs.SetInt("Coins", GetCoins() - value);

        if (CoinChange != null)
            CoinChange();
    }

    public static int GetCoins()
    {
        return PlayerPrefs.GetInt("Coins");
    }

    public static void UpdateCurrentSkin(int SkinIndex)
    {
        PlayerPrefs.SetInt("Skin", SkinIndex);
    }

    /// <summary>
    /// 获取当前皮肤
    /// </summary>
    /// <returns></returns>
    public static int GetCurrentSkin()
    {
        return PlayerPrefs.GetInt("Skin");
    }




    /// <summary>
    /// 皮肤被购买
    /// </summary> 
    public static void BoughtSkin(int skinIndex)
    {
        // A skin's lock state lives under a key that is just its index as text, where "false"
        // means unlocked. IsLockedSkin reads the same key.
        PlayerPrefs.SetString(skinIndex.ToString(), "false");

        TJSDKBase.Instance.AnalyzeEvent("PF_" + skinIndex.ToString());
        TJSDKBase.Instance.AnalyzeEvent("skin_" + skinIndex.ToString());
    }

    private static bool CheckAllSkinUnlock()
    {
        for(int i = 0; i < SkinConfig.Instance.Infos.Count; i++)
        {
            if (IsLockedSkin(SkinConfig.Instance.Infos[i].skinIndex))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 皮肤是否被锁
    /// </summary>
    /// <param name="skinIndex"></param>
    /// <returns></returns>
    public static bool IsLockedSkin(int skinIndex)
    {
        // Skin 0 is never locked, and the UnlockAll flag overrides every per-skin key. Otherwise a
        // missing key is created as "true", so an unseen skin reads as locked.
        if(skinIndex == 0)
        {
            return false;
        }
        if (PlayerPrefs.GetString("UnlockAll", "false").Equals("true"))
        {
            return false;
        }

        if(!PlayerPrefs.HasKey(skinIndex.ToString()))
        {
            PlayerPrefs.SetString(skinIndex.ToString(), "true");
            
        }
        return PlayerPrefs.GetString(skinIndex.ToString()).Equals("true");
    }

    public static bool IsFirstPay()
    {
        return PlayerPrefs.GetString("FirstPay").Equals("true");
    }

    public static bool IsGiftBought()
    {
        return PlayerPrefs.GetString("GiftBought").Equals("have");
    }

    /// <summary>
    /// 解锁全部皮肤
    /// </summary>
    public static void UnlockAllSkin()
    {
        PlayerPrefs.SetString("UnlockAll", "true");
    }

    public static bool IsUnlockAllSkin()
    {
        // This is true when the global flag is set or when every configured skin is individually
        // unlocked.
        return PlayerPrefs.GetString("UnlockAll").Equals("true")||CheckAllSkinUnlock();
    }

    /// <summary>
    /// 去广告
    /// </summary>
    public static void RemoveAD()
    {
        PlayerPrefs.SetString("IsAdRemove", "true");
    }

    /// <summary>
    /// Clears the ad-removal flag that RemoveAD set.
    /// </summary>
    public static void HuiFuAD()
    {
        PlayerPrefs.SetString("IsAdRemove", "false");
    }

    public static bool IsNoAD()
    {
        return PlayerPrefs.GetString("IsAdRemove").Equals("true");
    }

    public static bool IsGame()
    {
        return PlayerPrefs.GetString("isgame").Equals("true");
    }

    public static bool CheckAllLevelUnlock()
    {
        // Checks challenges 0 through 49 and returns false at the first incomplete one.
        for(int i = 0; i < 50; i++)
        {
            if(!SnakeBalls.ChallengeCompletionSave.GetChallengeCompleted(i))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Indexed by the theme's integer value, so it covers enum values 0 through 4.
    /// </summary>
    private static readonly int[] gameThemePrice = new int[] {0,200,400,600,800};

    public static GameTheme GetUseGameTheme()
    {
        // With no stored value, Base is returned. A stored string that is not a theme name makes
        // Enum.Parse throw.
        return (GameTheme)System.Enum.Parse(typeof(GameTheme),PlayerPrefs.GetString("UseGameTheme", SnakeBalls.GameTheme.Base.ToString()));
    }

    public static void SetUseGameTheme(GameTheme gameTheme)
    {
        PlayerPrefs.SetString("UseGameTheme", gameTheme.ToString());
    }

    public static int GetGameThemePrice(GameTheme gameTheme)
    {
        return gameThemePrice[(int)gameTheme];
    }

    public static bool IsUnLockedGameTheme(GameTheme gameTheme)
    {
        // A theme counts as unlocked only when its stored value is 1; a missing key defaults to 0,
        // meaning locked.
        return PlayerPrefs.GetInt("UnLockedGameTheme_"+gameTheme.ToString(),0)==1;
    }

    public static void SetUnLockGameTheme(GameTheme gameTheme)
    {
        PlayerPrefs.SetInt("UnLockedGameTheme_"+gameTheme.ToString(), 1);
    }

    public static int GetUnLockGameThemeCount()
    {
        int count = 0;
        for(int i = 0; i < System.Enum.GetNames(typeof(GameTheme)).Length; i++)
        {
            if(IsUnLockedGameTheme((GameTheme)i))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the cheapest locked skin, or -1 when none is locked. A smallPrice of 0 means no pick
    /// yet, so the first locked skin is taken and only a strictly cheaper one replaces it. For
    /// example, locked prices 300, 200, 200 pick the first skin priced 200.
    /// </summary>
    public static int GetLuckdrawSkin()
    {
        int skin = -1;
        int smallPrice = 0;
        for(int i=0;i< SkinConfig.Instance.Infos.Count;i++)
        {
            if (IsLockedSkin(SkinConfig.Instance.Infos[i].skinIndex))
            {
                if (SkinConfig.Instance.Infos[i].skinPrice < smallPrice || smallPrice == 0)
                {
                    skin = SkinConfig.Instance.Infos[i].skinIndex;
                    smallPrice = SkinConfig.Instance.Infos[i].skinPrice;
                }
            }
        }

        return skin;
    }
}


public class ChanllengeStartView : MonoBehaviour
{
    public Text startText;

    public Text titleText;
    private void Start()
    {
        
        // Fades alpha to 0.2 over 0.8 s and back again endlessly, since the Yoyo loop reverses
        // each pass.
        startText.DOFade(0.2f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        // The mission template's XXX, YYY and ZZZ placeholders are filled from data[0] to data[2],
        // so the current goal needs at least three values.
        titleText.text = ChallengeManager.curChallengeGoalData.mission.Replace("XXX", ChallengeManager.curChallengeGoalData.data[0].ToString())
                                        .Replace("YYY", ChallengeManager.curChallengeGoalData.data[1].ToString())
                                        .Replace("ZZZ", ChallengeManager.curChallengeGoalData.data[2].ToString());
        startText.text = ZHLocalization.GetString("key_005");
    }

    public void ClickStart()
    {
        UISceneManager.Instance.CallStartSnake();


    }

}

public class ChanllengeView : MonoBehaviour
{
    public GameObject noAdGo;
    public Button closeBtn;
    /// <summary>
    /// Holds the most recently awakened view, since each Awake overwrites it.
    /// </summary>
    public static ChanllengeView instance;
    void Awake()
    {
        instance = this;
        // Moving the panel to the last sibling makes it draw above its siblings in the canvas.
        noAdGo.transform.SetAsLastSibling();
        closeBtn.onClick.AddListener(() => {
            noAdGo.SetActive(false);
        });
    }

    public void BackButtonClick()
    {
        // The challenge session is left before the game restarts.
        ChallengeManager.Instance.LeaveChallenges();

        GameFramework.Game.Instance.Restart();
    }
}
