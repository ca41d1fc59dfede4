/*
 * Drives one skin tile in the skin UI. Init stores the skin's settings, reads its lock state from
 * PrefData and sets the price and lock visuals. It then calls LoadSprite, which loads head and
 * body sprites from Resources under "Skin/Sprite/<SkinIndex>/" and sizes and places each Body
 * image according to skinKind. A click goes through OnPointerClick to OnItemSelect, which moves
 * the selection held in UISceneManager.Instance.SelectedItem, stopping the old tile's shake and
 * moving the Board highlight, then calls DoubleClick to buy, prompt a share or make the skin
 * current. A successful payment reaches BeBought through PayResult. The shake runs one looping
 * DOTween path per body piece, kept in T.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using SnakeBalls;
using PackageTool;

// 皮肤的基类
public class Skin : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// Body[0] is the head and the rest are body pieces. The HeadBigger, HeadBodySame and
    /// HeadBiggerAndTail layouts index up to Body[4], so they need at least five images.
    /// </summary>
    public Image[] Body;
    public Text SkinPriceText; //皮肤显示值的Text
    //头比身体大的
    [Header("头比身体大的皮肤")]
    public Vector2[] BigHeadDelta;
    /// <summary>
    /// BigHeadDelta and HBdyPosition serve the big-head layouts; NBdyPosition gives one local
    /// position per Body index for the HeadBodySame layout.
    /// </summary>
    public Vector3[] HBdyPosition;
    //头跟身体一样大的
    [Header("头跟身体一样大的皮肤")]
    public Vector2[] NormalHeadDelta;
    public Vector3[] NBdyPosition;

    //简单皮肤
    [Header("简单皮肤")]
    public Vector2 NormalSizeDelta;
    public Vector3 FirstPosition;
    /// <summary>
    /// In the Same layout, piece i sits BodySpacing * i below FirstPosition.
    /// </summary>
    public float BodySpacing;     //Sprite间的间距
    public GameObject Board;      //皮肤上的查看背景显示标识Board
    public GameObject LockImg;
    public GameObject nameBg;
    public int SkinPrice;         //皮肤价格
    public int SkinIndex;         //皮肤索引
    public string SkinDes;        //皮肤描述
    public bool IsLocked;         //皮肤锁定
    public SkinGetWay skinGetWay; //皮肤获取方式
    public SkinKind skinKind;
    /// <summary>
    /// Sets how many distinct body sprites ("0", "1", ...) cycle across the body pieces. LoadSprite
    /// handles 1, 2 and 3.
    /// </summary>
    public int BodyElementCount; //剩下的身体部分的数量，头默认为第一个
    public SkinType skinType;

    /// <summary>
    /// T[i] holds the shake tween of Body[i]. With five slots, Body may hold at most five images.
    /// </summary>
    public Tween[] T = new Tween[5];
    public bool isMove;

    /// <summary>
    /// When false, OnPointerClick ignores clicks. StartSkinShow sets it to false.
    /// </summary>
    public bool canSelect = true;               // 防止重复刷新 造成频繁调用特效

    public void Init(int SkinIndex, int SkinPrice, string SkinDes, SkinGetWay skinGetWay, SkinKind SkinKind, int ElementCount, SkinType skinType)
    {
        this.SkinIndex = SkinIndex;
        this.SkinPrice = SkinPrice;
        this.SkinDes = SkinDes;
        this.skinGetWay = skinGetWay;
        skinKind = SkinKind;
        BodyElementCount = ElementCount;
        this.skinType = skinType;
        IsLocked = PrefData.IsLockedSkin(this.SkinIndex);   //锁定情况取决于玩家存储的数据

        #region 自定义皮肤的价格
        if (this.skinGetWay == SkinGetWay.coin && SkinPriceText != null)
        {
            SkinPriceText.text = SkinPrice.ToString();
        }
        #endregion


        #region 自定义皮肤的锁定显示
        // Share skins never show the lock icon, even while locked. Other skins show it exactly
        // while locked.
        if (LockImg != null)
        {
            if (skinGetWay == SkinGetWay.share)
            {
                LockImg.SetActive(false);
            }
            else
                LockImg.SetActive(IsLocked);
        }
        if (IsLocked && skinGetWay == SkinGetWay.share && LockImg != null)
        {
            LockImg.SetActive(false);
        }
        // Owned skins hide their price.
        if (!IsLocked)                     
        {
            if (SkinPriceText != null )
            {
                SkinPriceText.gameObject.SetActive(false);
            }
                
        }
        #endregion
        // LoadSprite reads SkinIndex, skinKind, BodyElementCount and skinType, so it must come
        // after they are set above.
        LoadSprite();                               // 加载自定义皮肤
    }
    private void OnEnable()
    {
        // The check runs on every enable. Before Init has run, skinGetWay still holds its
        // Inspector value.
        if (skinGetWay == SkinGetWay.share && SkinPriceText != null)
        {
            SkinPriceText.gameObject.SetActive(false);
        }


    }
    public void LoadSprite()
    {
        #region 载入贴图
        // For example, SkinIndex 5 loads "Skin/Sprite/5/head".
        Body[0].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/head");

        // The XC head is placed at HBdyPosition[0] with zero size. Later branches may overwrite
        // this, but HeadBodySame with three elements keeps it for XC.
        if (skinType == SkinType.XC)
        {
            UpdateElement(Body[0], new Vector2(0, 0), HBdyPosition[0]);
        }
        switch (skinKind)
        {
            #region 头跟身体大小一样的皮肤
            case SkinKind.Same:
                // Every piece uses NormalSizeDelta in one column. For example, FirstPosition
                // (0,100,0) with BodySpacing 30 puts piece 2 at (0,40,0).
                for (int i = 0; i < Body.Length; i++)
                {
                    // These two tests exclude each other. With a count other than 3, every piece
                    // shows the head sprite. With 3, the head is followed by sprite "0" on each
                    // body piece.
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
            #endregion
            #region 头部大于身体的皮肤类型
            case SkinKind.HeadBigger:
                // With one element, all four body pieces share sprite "0".
                if (BodyElementCount == 1)
                {
                    Body[1].sprite = Body[2].sprite = Body[3].sprite = Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                }
                // With two elements, the pieces alternate "0", "1", "0", "1".
                if (BodyElementCount == 2)
                {
                    Body[3].sprite = Body[1].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[4].sprite = Body[2].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");
                    UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                }
                // With three elements, piece 1 takes "0" and pieces 2 to 4 take "1".
                if (BodyElementCount == 3)
                {
                    Body[1].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[4].sprite = Body[2].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");

                    Vector2 sizeDelta = new Vector2((NormalHeadDelta[0].y / Body[0].sprite.rect.height) * Body[0].sprite.rect.width, NormalHeadDelta[0].y);

                    UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                }
                // Each body piece gets height NormalHeadDelta[1].y, with width scaled by its
                // sprite's aspect. For example, height 60 with a 120x80 sprite gives width 90. The
                // head keeps the size set above.
                for (int i = 1; i < Body.Length; i++)                           // 注意这里要从1开始
                {
                    Vector2 sizeDelta = new Vector2((NormalHeadDelta[1].y / Body[i].sprite.rect.height) * Body[i].sprite.rect.width, NormalHeadDelta[1].y);
                    UpdateElement(Body[i], sizeDelta, HBdyPosition[i]);
                }

                break;
            #endregion
            #region 头跟身体一样大小的皮肤类型
            case SkinKind.HeadBodySame:
                // For counts 1 and 2, the head takes NormalHeadDelta[0] at NBdyPosition[0], with
                // the same sprite pattern as HeadBigger.
                if (BodyElementCount == 1)
                {
                    Body[3].sprite = Body[1].sprite = Body[4].sprite = Body[2].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    UpdateElement(Body[0], NormalHeadDelta[0], NBdyPosition[0]);
                }
                if (BodyElementCount == 2)
                {
                    Body[3].sprite = Body[1].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[4].sprite = Body[2].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");
                    UpdateElement(Body[0], NormalHeadDelta[0], NBdyPosition[0]);
                }
                if (BodyElementCount == 3)
                {
                    Body[1].sprite = Body[2].sprite = Body[4].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    // With three elements, the head gets a fixed square: 85 for YYT2 and 78 for
                    // other types except XC, which keeps its earlier setting.
                    if (skinType == SkinType.YYT2)
                    {
                        UpdateElement(Body[0], new Vector2(85, 85), NBdyPosition[0]);
                    }
                    else if (skinType != SkinType.XC)
                        UpdateElement(Body[0], new Vector2(78, 78), NBdyPosition[0]);
                }
                // Body pieces take NormalHeadDelta[1] as it is, with no aspect scaling.
                for (int i = 1; i < Body.Length; i++)
                {
                    UpdateElement(Body[i], NormalHeadDelta[1], NBdyPosition[i]);
                }
                break;
            #endregion 
            #region 大头带尾巴
            case SkinKind.HeadBiggerAndTail:
                // Body[4] always shows the "end" sprite. Counts other than 1 and 2 leave pieces 1
                // to 3 with whatever sprite they had.
                Body[4].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/end");
                if (BodyElementCount == 1)
                {
                    Body[2].sprite = Body[1].sprite = Body[3].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                }
                if (BodyElementCount == 2)
                {
                    // With two elements, pieces 1 to 3 show "0", "1", "0".
                    Body[3].sprite = Body[1].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/0");
                    Body[2].sprite = Resources.Load<Sprite>("Skin/Sprite/" + SkinIndex + "/1");
                }
                UpdateElement(Body[0], BigHeadDelta[0], HBdyPosition[0]);
                for (int i = 1; i < Body.Length; i++)
                {
                    UpdateElement(Body[i], BigHeadDelta[1], HBdyPosition[i]);
                }
                break;
                #endregion
        }
        #endregion
    }


/// <summary>
/// 把图片设为给定尺寸并设置位置
/// </summary>
/// <param name="img">Image 组件</param>
/// <param name="sizeDelta">UI 元素的宽和高</param>
/// <param name="position">UI 元素的坐标</param>
public void UpdateElement(Image img,Vector2 sizeDelta,Vector3 position)
    {
        // The image takes the given size, not the pixel size of its sprite.
        img.SetNativeSize();
        img.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        img.transform.localPosition = position;
    }
    /// <summary>
    /// Records the purchase, hides the price and lock, refreshes all tiles and makes this skin
    /// current. Unlike Init, it uses SkinPriceText and LockImg without null checks, so both must be
    /// assigned.
    /// </summary>
    public void BeBought()
    {
        PrefData.BoughtSkin(SkinIndex);     // 存储已购买的皮肤
        SkinPriceText.gameObject.SetActive(false); //价格文本设置为false  
        IsLocked = false;
        LockImg.SetActive(false);   
        UISceneManager.Instance.UpdateSkins();//调用更新皮肤的总函数
        if (!IsLocked)
        {
            if (SkinPriceText != null)
            {
                SkinPriceText.gameObject.SetActive(false);
            }
        }
        PrefData.UpdateCurrentSkin(SkinIndex);      // 更新当前皮肤
        UISceneManager.Instance.CoinPriceMin();
        // 自定义统计
        TJSDKBase.Instance.AnalyzeEvent("购买第"+SkinIndex+"皮肤", null);     
    }
    /// <summary>
    /// 皮肤———点击事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (canSelect)
        {
            OnItemSelect(this);
        }
    }
    /// <summary>
    /// 皮肤点击此函数做判断
    /// </summary>
    /// <param name="skin"></param>
    public void OnItemSelect(Skin skin)
    {
        // In the end state, EndView is told as well, and the selection logic below still runs.
        if (PKListener.State == GameState.OnEnd)
        {
            EndView.Instance.OnItemSelect(this);
        }

        // if被点击得皮肤是  被选中得皮肤
        if (UISceneManager.Instance.SelectedItem == skin)
        {
            // A click on the tile already selected goes straight to DoubleClick, so clicking a
            // locked selected skin again retries the purchase.
            skin.DoubleClick();
        }
        else  // 切换
        {
            // 皮肤已解锁
            if (!skin.IsLocked)
            {
                // Only an unlocked skin becomes the selection. A locked one still reaches
                // DoubleClick, so its first click already opens the buy or share path.
                if (UISceneManager.Instance.SelectedItem != null)
                {
                    UISceneManager.Instance.SelectedItem.StopShakeAnim();
                    UISceneManager.Instance.SelectedItem.Board.SetActive(false);  
                }
                UISceneManager.Instance.SelectedItem = skin;
                UISceneManager.Instance.SelectedItem.Board.SetActive(true);
                skin.DoShake();
            }
            skin.DoubleClick();
        }
    }
    public void DoubleClick()
    {
        // 皮肤上锁
        if (IsLocked)
        {
            Debug.Log("skin is lock");

            // A coin skin either plays a low-coins animation or confirms the purchase. A share
            // skin opens the share prompt. Other ways of getting a skin do nothing here.
            switch (skinGetWay)
            {
                // 皮肤需要购买得条件为金币

                case SkinGetWay.coin:
                    // For example, price 500 with 300 coins plays the coin animation in the shop
                    // states, or in ShowedList elsewhere, and buys nothing.
                    if (SkinPrice > PrefData.GetCoins())       //玩家金币不足
                    {
                        if (PKListener.State == GameState.OnStore || PKListener.State == GameState.OnStoreSecond)
                        {
                            ShopView.Instance.ShopImageAni();
                        }
                        else
                        {
                            ShowedList._instance.CoinImageAni();
                        }
                        return;
                    }
                    UISceneManager.Instance.ConfirmBought(this);
                    PrefData.UpdateCurrentSkin(SkinIndex);
                    // The snake preview is refreshed only in OnStore, not in OnStoreSecond.
                    if (PKListener.State == GameState.OnStore)
                    {
                        BallSnake.Instance.UpdataSkin();
                    }
                    break;

                // 视频解锁   
                case SkinGetWay.share:
                    UISceneManager.Instance.PromitShare();
                    break;
            }
        }
        // 皮肤解锁 以及已解锁的要重新进行配置
        else
        {
            //判断 刚选择的皮肤是否是 被选中的皮肤
            if (PrefData.GetCurrentSkin() != SkinIndex)
            {
                // 刷新皮肤
                UISceneManager.Instance.UpdateSkins();
                // 重置刚选择的皮肤变为选中的皮肤
                PrefData.UpdateCurrentSkin(SkinIndex);
                // As above, the preview follows only in the OnStore state.
                if (PKListener.State == GameState.OnStore)
                {
                    BallSnake.Instance.UpdataSkin();
                }
            }
            //已经购买过的皮肤 才能显示这个board
            Board.SetActive(true);
        }
    }
    /// <summary>
    /// 购买结果回调
    /// </summary>
    /// <param name="result"></param>
    public void PayResult(int result)
    {
        // Only 0 counts as success; any other result shows the failure message.
        if (result == 0)
        {
            BeBought();                      // 购买这个皮肤调用的函数
            PrefData.BoughtSkin(SkinIndex);  
            //首次充值
            if (PrefData.IsFirstPay())
            {
                // On a first payment, "false" is stored under "FirstPay", and skins 13 and 7 are
                // unlocked besides this one.
                PlayerPrefs.SetString("FirstPay", "false");                     //1.rmb购买-----是首次购买
                UISceneManager.Instance.PromitMsg("购买成功\n首次充值，获得首充皮肤");
                PrefData.BoughtSkin(13);
                PrefData.BoughtSkin(7);
            }
            else
            {
                UISceneManager.Instance.PromitMsg("购买成功");             //2.rmb购买 ------不是首次购买
            }

        }
        else
        {
            UISceneManager.Instance.PromitMsg("购买失败");         //3.rmb购买-------购买失败
        }
    }

    #region 抖动
    public void DoShake()
    {
        // The coroutine is started by name so that StopShakeAnim can stop it by the same name.
        // StopCoroutine(string) only stops coroutines started this way.
        StartCoroutine("Shake");
    }

    private IEnumerator Shake()
    {
        for (int i = 0; i < Body.Length; i++)
        {
            // Pieces start 0.1s apart: the head at 0.1s and piece 4 at 0.5s, so the shake ripples
            // down the body.
            yield return new WaitForSeconds(0.1f);
            ShakeAnim(i);
        }
    }
    private void ShakeAnim(int index)
    {
        // Each piece moves along x from 10 to -10 to 0 in 0.8s. It keeps its own y and z, and
        // loops without end (-1) until killed.
        T[index] = Body[index].transform.DOLocalPath(new Vector3[] { new Vector3(10, Body[index].transform.localPosition.y, Body[index].transform.localPosition.z),
                new Vector3(-10, Body[index].transform.localPosition.y, Body[index].transform.localPosition.z),
                new Vector3(0, Body[index].transform.localPosition.y, Body[index].transform.localPosition.z) }, 0.8f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLoops(-1);
        T[index].Play();
    }

    public void StopShakeAnim()
    {
        // Stop the coroutine first so no further pieces start after the kill below.
        StopCoroutine("Shake");
        for (int i = 0; i < Body.Length; i++)
        {
            T[i].Kill();
        }
        for (int j = 0; j < Body.Length; j++)
        {
            // Killing leaves each piece partway along its path. A 0.01s move puts it back at x 0
            // and keeps its y.
            Body[j].transform.DOLocalMoveX(0, 0.01f);
        }
    }


    #endregion
}
