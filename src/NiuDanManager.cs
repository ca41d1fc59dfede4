/*
 * Runs a lucky draw that is limited per day and gated by a rewarded ad. Each watched ad counts one
 * play, starts a one-hour cooldown and rolls either coins or a skin. All state lives in
 * PlayerPrefs, so it survives restarts: plays today, the stored date, the cooldown target in
 * ticks, the run of coin results and whether a skin was won today. Start saves the balls' starting
 * poses, checks the cooldown and then polls the date every second, while the CheckTimer coroutine
 * counts the cooldown down on the timer text. PlayLuckyDrawAni bounces the physics balls, then
 * fills the reward panel and grants the reward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using SnakeBalls;
using BelviNia.EvviTec.Ads;
using UnityEngine;
using UnityEngine.UI;

public class NiuDanManager : MonoBehaviour
{
    /// <summary>
    /// Coin rewards run from getCoinMin to getCoinMax inclusive, because CheckLuckyDraw adds 1 to
    /// the exclusive upper bound of the int Random.Range.
    /// </summary>
    private const int getCoinMin = 5;
    private const int getCoinMax = 20;
    private const float getCoinPR = 0.9f;
    private const int mustBeThemeCount = 5;
    /// <summary>
    /// Cooldown after each play, in seconds.
    /// </summary>
    private const int playCDTime = 3600;
    /// <summary>
    /// Daily play limit; once it is reached the egg button stays hidden until CheckDate sees a new
    /// day.
    /// </summary>
    private const int playCountInOneDayMax = 5;
    private const string cdTimeKey = "NiuDanCDTime";
    private const string getCoinTimesKey = "NiuDanCoinTimes";
    private const string playCountInOneDayKey = "NiuDanPlayCountInOneDay";
    private const string playDateKey = "NiuDanPlayDateKey";
    /// <summary>
    /// The cooldown end is stored as a string of DateTime ticks because PlayerPrefs has no long
    /// type.
    /// </summary>
    private const string cdTargetTimeKey = "NiuDanCDTargetTime";
    /// <summary>
    /// Set to 1 once a skin has been won today; CheckDate sets it back to 0 on a new day.
    /// </summary>
    private const string getSkinKey = "NiuDanGetSkin";
    public GameObject eggButtonObj;
    public Button eggButton;
    public Button startPlayButton;
    public GameObject doingButton;
    public Text playTimerText;
    public GameObject NiuDanPanel;
    public Transform yaoGan;
    public Transform getRewardPanel;
    public GameObject noAdGo;
    public Button closeNoAdBtn;
 /// 多语言: 扭蛋
 public Text niudanText;
    /// 多语言: 扭蛋机
    public Text niudanjiText;
    /// 多语言: 开始游戏
    public Text startButtonText;
    /// 多语言: 游戏中
    public Text doingButtonText;    
    /// <summary>
    /// Balls that bounce during the draw; Start saves their starting poses and every draw restores
    /// them.
    /// </summary>
    public Rigidbody2D[] rigidbody2Ds;
    /// <summary>
    /// Backed by PlayerPrefs, and the setter also drives the UI. Writing a value below the limit
    /// starts a new one-hour cooldown and countdown, while reaching the limit only hides the
    /// button. CheckDate writes the key directly so a reset does not trigger these side effects.
    /// </summary>
    int playCountInOneDay
    {
        get
        {
            return PlayerPrefs.GetInt(playCountInOneDayKey, 0);
        }
        set
        {
            PlayerPrefs.SetInt(playCountInOneDayKey, value);
            if (value >= playCountInOneDayMax)
            {
                HideEggButton();
            }
            else
            {
                StopEggButtonAni();
                // 3600 seconds of ticks is one hour; TicksPerSecond is a long, so the product does
                // not overflow int.
                PlayerPrefs.SetString(cdTargetTimeKey, (System.DateTime.Now.Ticks + playCDTime * System.TimeSpan.TicksPerSecond).ToString());
                // Stopping by name before starting again keeps a single countdown running;
                // StopCoroutine with a string stops only coroutines that were started with the
                // string overload, as they all are here.
                StopCoroutine("CheckTimer");
                StartCoroutine("CheckTimer");
            }
        }
    }


    /// <summary>
    /// Index-parallel to rigidbody2Ds.
    /// </summary>
    Vector3[] rigidbody2DPos;
    Vector3[] rigidbody2DRots;

    /// <summary>
    /// 多语言
    /// </summary>
    private void Awake()
    {
        Localization();
        // The no-ad panel starts hidden; only a missed ad shows it and only its close button hides
        // it again.
        noAdGo.SetActive(false);
        closeNoAdBtn.onClick.AddListener(() =>
        {
            noAdGo.SetActive(false);
        });
        // The draw follows a watched ad; with none, the no-ad panel shows.
        startPlayButton.onClick.AddListener(() => UISceneManager.Instance.ShowRewardedAd(watched =>
        {
            if (watched)
            {
                StartButtonClick();
            }
            else
            {
                noAdGo.SetActive(true);
            }
        }));
    }

    private void Localization()
    {
        niudanText.text = ZHLocalization.GetString("key_041");
        niudanjiText.text = ZHLocalization.GetString("key_041");
        startButtonText.text = ZHLocalization.GetString("key_007");
        doingButtonText.text = ZHLocalization.GetString("key_048");
    }

    // Use this for initialization
    void Start()
    {
        // Poses are captured once, before any draw has moved the balls, and every draw resets the
        // balls to them.
        rigidbody2DPos = new Vector3[rigidbody2Ds.Length];
        rigidbody2DRots = new Vector3[rigidbody2Ds.Length];

        for (int i = 0; i < rigidbody2Ds.Length; i++)
        {
            rigidbody2DPos[i] = rigidbody2Ds[i].transform.localPosition;
            rigidbody2DRots[i] = rigidbody2Ds[i].transform.localEulerAngles;
        }
        // CheckTime clears a stale day first, then starts the countdown only while plays remain.
        CheckTime();
        StartCoroutine(ForCheckDate());
    }
    /// <summary>
    /// Polling every second lets the daily reset happen while the game stays open past midnight;
    /// the loop runs until this object is disabled or destroyed.
    /// </summary>
    IEnumerator ForCheckDate()
    {
        while (true)
        {
            CheckDate();
            yield return new WaitForSeconds(1);
        }
    }

    private void ShowEggButton()
    {
        if (PrefData.IsNoAD())
        {
            return;
        }
    }

    IEnumerator ChangeCheckAdloc()
    {
        while (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open)
        {
            TJSDKBase.Instance.AnalyzeEvent("Twisted_eggs");
            eggButtonObj.SetActive(true);

        }
        else
        {
            eggButtonObj.SetActive(false);
        }
    }

    private void HideEggButton()
    {
        eggButtonObj.SetActive(false);
    }
    //打开面板，先判断游戏是否开始
    public void OpenPanelButton()
    {
        TJSDKBase.Instance.AnalyzeEvent("CDAN");
        TJSDKBase.Instance.AnalyzeEvent("Thomas");
            // Opening the panel always resets it to show the start button and hide the in-progress
            // button.
            NiuDanPanel.gameObject.SetActive(true);
            startPlayButton.gameObject.SetActive(true);
            doingButton.gameObject.SetActive(false);
        
    }
    //关闭面板
    public void ClosePanelButton()
    {
        NiuDanPanel.gameObject.SetActive(false);
    }
    //游戏摇动动画开始
    private void PlayEggButtonAni()
    {
        // Infinite incremental loop that StopEggButtonAni must DOKill, as it does first here so
        // shakes never stack; the child has to be named Image.
        StopEggButtonAni();
        eggButtonObj.transform.Find("Image").transform.DOShakeRotation(3, new Vector3(0, 0, 36), 4).SetLoops(-1, LoopType.Incremental);
    }
    //游戏摇动动画结束
    private void StopEggButtonAni()
    {
        // DOKill stops the shake tweens on the Image transform, and the rotation is then zeroed
        // because a killed shake leaves it at whatever angle it had reached.
        eggButtonObj.transform.Find("Image").DOKill();
        eggButtonObj.transform.Find("Image").transform.localEulerAngles = Vector3.zero;
    }
    //游戏时间监测
    IEnumerator CheckTimer()
    {
        //你的CD目标时间
        long cdTargetTime = long.Parse(PlayerPrefs.GetString(cdTargetTimeKey, "0"));
        // The target is read once when the coroutine starts; when no target is stored it is 0, so
        // this loop is skipped and the button is enabled at once.
        while (System.DateTime.Now.Ticks < cdTargetTime)
        {
            // During the cooldown the button is disabled and the remaining time is shown as
            // TimeSpan text with the fraction removed, so 00:59:58.1234567 becomes 00:59:58.
            eggButton.enabled = false;
            //使用程序获得的当前的时间减去你到达CD目标时间的时，两者间剩余的时间（剩余CD时间）
            playTimerText.text = Regex.Replace(new System.TimeSpan(cdTargetTime - System.DateTime.Now.Ticks).ToString(), @"\.\d+$", string.Empty);

            yield return new WaitForSeconds(1);
        }
        eggButton.enabled = true;
        // After the cooldown the text shows the plays left; for example, 2 plays used gives 3/5.
        var playsLeft = playCountInOneDayMax - playCountInOneDay;
        playTimerText.text = playsLeft + "/" + playCountInOneDayMax;
        PlayEggButtonAni();
        // Yielding a plain value waits one frame, and then the coroutine ends.
        yield return 1;
    }

    private void CheckTime()
    {
        CheckDate();
        // At the limit the button is hidden and no countdown starts.
        if (playCountInOneDay < playCountInOneDayMax)
        {
            ShowEggButton();
            StopCoroutine("CheckTimer");
            StartCoroutine("CheckTimer");
        }
        else
        {
            HideEggButton();
        }
    }
    //检查日期，并且决定是否刷新状态
    private void CheckDate()
    {
        // Dates are compared as short-date strings in the current culture; the 1970 default makes
        // the very first run count as a new day.
        if (PlayerPrefs.GetString(playDateKey, new System.DateTime(1970, 01, 01).ToString("d")) !=
            System.DateTime.Today.ToString("d"))
        {
            PlayerPrefs.SetString(playDateKey, System.DateTime.Today.ToString("d"));
            // The count is reset through PlayerPrefs directly, bypassing the property setter,
            // which would start a new cooldown.
            PlayerPrefs.SetInt(playCountInOneDayKey, 0);
            PlayerPrefs.SetInt(getSkinKey, 0);
            Debug.Log(PlayerPrefs.GetString(playDateKey, System.DateTime.Today.ToString("d")));
            ShowEggButton();
            // Restarting the countdown refreshes the plays-left text after the reset.
            StopCoroutine("CheckTimer");
            StartCoroutine("CheckTimer");
        }
    }
    //点击开始游戏（且广告看完了）调用
    public void StartButtonClick()
    {
        TJSDKBase.Instance.AnalyzeEvent("CDAN_SPJL_DJ");
        TJSDKBase.Instance.AnalyzeEvent("watch");
        // The increment goes through the setter, which saves the count and either starts the
        // one-hour cooldown or hides the button at the limit; the draw then follows.
        playCountInOneDay++;
        CheckLuckyDraw();
    }

    private void CheckLuckyDraw()
    {
        int skinIndex = PrefData.GetLuckdrawSkin();
        // A coin amount is rolled on every draw but used only on the coin branch; Range(5, 21)
        // yields a value from 5 to 20.
        int coin = UnityEngine.Random.Range(getCoinMin, getCoinMax + 1);
        bool redeemFlag = PlayerPrefs.GetInt(getSkinKey, 0) == 1;
        int getCoinTimes = PlayerPrefs.GetInt(getCoinTimesKey, 0);
        // At most one skin per day, and only while skinIndex is not negative (a skin is left). Then a skin
        // comes on a 10% roll or after five coin results in a row, when the sixth draw sees
        // getCoinTimes at 5. Only a skin result resets that counter; CheckDate does not.
        if (!redeemFlag && skinIndex >= 0 && (UnityEngine.Random.Range(0f, 1f) <= 0.1f || getCoinTimes >= 5))
        {
            PlayerPrefs.SetInt(getSkinKey, 1);
            PlayerPrefs.SetInt(getCoinTimesKey, 0);
            //获得皮肤动画
            StartCoroutine(PlayLuckyDrawAni(1, skinIndex));
        }
        else
        {
            // This reads the key again instead of using getCoinTimes; both hold the same value at
            // this point.
            PlayerPrefs.SetInt(getCoinTimesKey, PlayerPrefs.GetInt(getCoinTimesKey, 0) + 1);
            StartCoroutine(PlayLuckyDrawAni(0, coin));
            //获得金币动画
        }
    }

    /// <summary>
    /// A type of 0 means reward is a coin amount and 1 means reward is a skin index; any other type
    /// plays the animation and shows the panel without changing its contents or granting anything.
    /// </summary>
    IEnumerator PlayLuckyDrawAni(int type, int reward)
    {
        Debug.Log("开始播放动画");
        // The lever turns to 230 degrees while the balls bounce and to 310 at the end; DOTween
        // interpolates the whole Euler vector over 0.1 seconds.
        DOTween.To(() => yaoGan.transform.localEulerAngles, x => yaoGan.transform.localEulerAngles = x, new Vector3(0f, 0f, 230), 0.1f);
        //初始位置
        for (int i = 0; i < rigidbody2Ds.Length; i++)
        {
            // Balls go back to their saved poses before physics is switched on, so each draw
            // starts from the same layout.
            rigidbody2Ds[i].transform.localPosition = rigidbody2DPos[i];
            rigidbody2Ds[i].transform.localEulerAngles = rigidbody2DRots[i];
        }
        for (int i = 0; i < rigidbody2Ds.Length; i++)
        {
            rigidbody2Ds[i].simulated = true;
        }
        // Runs 18 rounds; in each one, every ball below local y 10 gets an upward force of 200,
        // and the loop waits 0.03 to 0.08 seconds per ball because the int Random.Range(3, 9)
        // returns 3 to 8. For example, 10 balls take about 5.4 to 14.4 seconds.
        for (int j = 0; j < 18; j++)
        {
            for (int i = 0; i < rigidbody2Ds.Length; i++)
            {
                Debug.Log(i);
                if (rigidbody2Ds[i].GetComponent<RectTransform>().localPosition.y < 10f)
                {
                    rigidbody2Ds[i].AddForce(Vector2.up * 200);
                }
                yield return new WaitForSeconds(0.01f * Random.Range(3, 9));
            }
        }
        Debug.Log("结束播放动画");
        DOTween.To(() => yaoGan.transform.localEulerAngles, x => yaoGan.transform.localEulerAngles = x, new Vector3(0f, 0f, 310), 0.1f);

        yield return new WaitForSeconds(1);
        // Physics is switched off after a one-second settle, so the balls freeze where they
        // landed.
        for (int i = 0; i < rigidbody2Ds.Length; i++)
        {
            rigidbody2Ds[i].simulated = false;
        }
        getRewardPanel.gameObject.SetActive(true);
        getRewardPanel.Find("Light").localEulerAngles = Vector3.zero;
        // The light turns -180 degrees every 5 seconds, restarting on each loop with no end; only
        // CloseGetRewardPanel kills this tween.
        getRewardPanel.Find("Light").DOBlendableLocalRotateBy(new Vector3(0f, 0f, -180f), 5f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        if (type == 0)
        {
            getRewardPanel.Find("Coin").gameObject.SetActive(true);
            getRewardPanel.Find("Snake").gameObject.SetActive(false);
            getRewardPanel.Find("Coin/NumText").GetComponent<Text>().text = "x" + reward;
            // Rewards are granted only here, after the animation; if this object is disabled
            // earlier, the coroutine stops before any coins or skin are granted, although the play
            // has already been counted.
            PrefData.AddCoins(reward);
            TJSDKBase.Instance.AnalyzeEvent("7");
        }
        else if (type == 1)
        {
            getRewardPanel.Find("Coin").gameObject.SetActive(false);
            getRewardPanel.Find("Snake").gameObject.SetActive(true);
            // reward must be a skinIndex present in SkinConfig; a miss returns -1 and the Infos
            // lookups below throw.
            int index = SkinConfig.Instance.Infos.FindIndex(s => s.skinIndex == reward);
            // The won skin is unlocked, equipped and applied to the snake before either skin view
            // is filled in.
            PrefData.BoughtSkin(reward);
            PrefData.UpdateCurrentSkin(reward);
            BallSnake.Instance.UpdataSkin();
            UISceneManager.Instance.CoinPriceMin();
            // The sibling SkinItem and the panel's Snake preview are both initialised from the
            // same config entry.
            transform.parent.Find("SkinItem").GetComponent<Skin>().Init(SkinConfig.Instance.Infos[index].skinIndex, SkinConfig.Instance.Infos[index].skinPrice,
              SkinConfig.Instance.Infos[index].skinDes, SkinConfig.Instance.Infos[index].skinGetWay, SkinConfig.Instance.Infos[index].skinKind,
              SkinConfig.Instance.Infos[index].bodyElementCount, SkinConfig.Instance.Infos[index].skinType);
            getRewardPanel.Find("Snake").GetComponent<NiuDanSkin>().Init(SkinConfig.Instance.Infos[index].skinIndex, SkinConfig.Instance.Infos[index].skinPrice,
              SkinConfig.Instance.Infos[index].skinDes, SkinConfig.Instance.Infos[index].skinGetWay, SkinConfig.Instance.Infos[index].skinKind,
              SkinConfig.Instance.Infos[index].bodyElementCount, SkinConfig.Instance.Infos[index].skinType);
        }
    }

    public void CloseGetRewardPanel()
    {
        // Killing the light's endless rotation first stops it from running on the hidden panel;
        // the draw panel is then closed as well.
        getRewardPanel.Find("Light").DOKill();
        getRewardPanel.gameObject.SetActive(false);
        ClosePanelButton();
    }
}
