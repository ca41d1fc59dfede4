/*
 * Drives a horizontal theme picker with five fixed pages that snaps to a page after each drag. A
 * drag is turned into whole-page steps, the scroll is tweened to the chosen page, and the lock
 * panel shows either the theme's price or its in-use state. lastIndex is the shared page index:
 * Start loads it from the saved theme, and only ScrollMove changes it, clamping it and refreshing
 * the panel. Scrolling recolours the background images so the page nearest the current position is
 * brightest. ThemeButtonClick handles buying or selecting a theme, spending coins, saving the
 * choice and refreshing the panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SnakeBalls;

public class ShopThemeManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public ScrollRect scroll;

    // 主题选项的个数
    private int itemCount = 5;

    // 记录最后一次选中的皮肤
    private int lastIndex;

    // 当前选项区间
    private float offsetValue;
    /// <summary>
    /// Normalized horizontal position when a drag starts, compared with the end position to count
    /// pages.
    /// </summary>
    private float beginValue;

    public Image[] skinBgImageArr;
    public bool[] skinUnlockArr;

    public CanvasGroup lockPanel;

    // 明暗变化比例
    private float colorScale = 0.6f;

    private string buyEvent;

    private void Awake()
    {
        Localization();
    }

    private void Localization()
    {
        lockPanel.transform.Find("InUse/Value").GetComponent<Text>().text = ZHLocalization.GetString("key_044");
    }

    private void OnEnable()
    {
        StartCoroutine(WaitForFresh());
    }

    private IEnumerator WaitForFresh()
    {
        // Waiting one frame lets Start run first, so offsetValue and lastIndex are set before the
        // scroll jumps, without animation, to the current page.
        yield return 1;
        ScrollMove(0, false);
        CheckBgColor();
    }

    void Start()
    {
        lastIndex = (int)PrefData.GetUseGameTheme();
        // Spacing between pages in normalized scroll units. With five pages it is 0.25, so the
        // pages sit at 0, 0.25, 0.5, 0.75 and 1.
        offsetValue = 1 / (float)(itemCount - 1);

        scroll.onValueChanged.AddListener(onValueChanged);
    }

    private void Update()
    {
        // Space hides the whole picker.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            gameObject.SetActive(false);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scroll.OnBeginDrag(eventData);
        beginValue = scroll.horizontalNormalizedPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        scroll.OnEndDrag(eventData);

        int pageStep = 0;
        // A move under 0.03 stays on the current page. A larger move steps the whole pages it
        // covers plus one in the drag direction: a delta of 0.3 gives (int)(0.3 / 0.25) = 1, plus
        // 1 = 2 pages, and a delta of -0.1 gives 0 - 1 = -1.
        if (Mathf.Abs(scroll.horizontalNormalizedPosition - beginValue) > 0.03f)
        {
            pageStep = (int)((scroll.horizontalNormalizedPosition - beginValue) / offsetValue);
            if (scroll.horizontalNormalizedPosition - beginValue > 0)
            {
                pageStep += 1;
            }
            else
            {
                pageStep -= 1;
            }
        }
        ScrollMove(pageStep);
    }

    public void ThemeButtonClick(int gameTheme)
    {
        // The index matches GameTheme values; only 1-4 log a click event, and others leave buyEvent
        // empty.
        switch (gameTheme)
        {
            case 1:
                TJSDKBase.Instance.AnalyzeEvent("SDJM_XJZT_DJ");
                buyEvent = "theme_snow";
                break;
            case 2:
                TJSDKBase.Instance.AnalyzeEvent("SDJM_HSZT_DJ");
                buyEvent = "theme_yellow";
                break;
            case 3:
                TJSDKBase.Instance.AnalyzeEvent("SDJM_DLSZT_DJ");
                buyEvent = "theme_blue";
                break;
            case 4:
                TJSDKBase.Instance.AnalyzeEvent("SDJM_SLSZT_DJ");
                buyEvent = "theme_Deepblue";
                break;
            default:
                buyEvent = string.Empty;
                break;
        }

        // A locked theme is bought only if the coins cover its price, and the buy event is logged
        // only then. Otherwise the shop animation plays and nothing is saved. An unlocked theme is
        // just set in use.
        if (!PrefData.IsUnLockedGameTheme((GameTheme)gameTheme))
        {
            if (PrefData.GetGameThemePrice((GameTheme)gameTheme) > PrefData.GetCoins())
            {
                ShopView.Instance.ShopImageAni();
            }
            else
            {
                PrefData.ReduceCoins(PrefData.GetGameThemePrice((GameTheme)gameTheme));
                PrefData.SetUnLockGameTheme((GameTheme)gameTheme);
                PrefData.SetUseGameTheme((GameTheme)gameTheme);

                TJSDKBase.Instance.AnalyzeEvent(buyEvent);
            }
        }
        else
        {
            PrefData.SetUseGameTheme((GameTheme)gameTheme);
        }
        
        // Refreshes the lock panel for the clicked index, which is not necessarily lastIndex.
        CheckTheme(gameTheme);
    }

    public void CheckTheme(int index)
    {
        // For a locked theme the price is shown and the Lock group fades in from 0 over 0.5 s.
        if (!PrefData.IsUnLockedGameTheme((GameTheme)index))  // 主题未解锁
        {
            lockPanel.transform.Find("InUse").gameObject.SetActive(false);
            lockPanel.transform.Find("Lock").gameObject.SetActive(true);
            lockPanel.transform.Find("Lock/Value").GetComponent<Text>().text = PrefData.GetGameThemePrice((GameTheme)index).ToString();

            lockPanel.transform.Find("Lock").GetComponent<CanvasGroup>().alpha = 0;
            DOTween.To(() => lockPanel.transform.Find("Lock").GetComponent<CanvasGroup>().alpha, x => lockPanel.transform.Find("Lock").GetComponent<CanvasGroup>().alpha = x, 1, 0.5f).SetEase(Ease.OutQuart);
            
        }
        else
        {
            // An unlocked theme that is not in use changes neither child, and the last tween hides
            // the panel instead.
            if (index == (int)PrefData.GetUseGameTheme()) // 主题已解锁
            {
                lockPanel.transform.Find("InUse").gameObject.SetActive(true);
                lockPanel.transform.Find("Lock").gameObject.SetActive(false);

                lockPanel.transform.Find("InUse").GetComponent<CanvasGroup>().alpha = 0;
                DOTween.To(() => lockPanel.transform.Find("InUse").GetComponent<CanvasGroup>().alpha, x => lockPanel.transform.Find("InUse").GetComponent<CanvasGroup>().alpha = x, 1, 0.5f).SetEase(Ease.OutQuart);
            }
        }

        // The panel alpha goes to 0 only for an unlocked theme that is not in use, and to 1 for a
        // locked or in-use one.
        DOTween.To(() => lockPanel.alpha, x => lockPanel.alpha = x, (PrefData.IsUnLockedGameTheme((GameTheme)index) && index != (int)PrefData.GetUseGameTheme()) ? 0 : 1, 0.2f).SetEase(Ease.OutQuart);
    }

    public void ScrollMove(int value)
    {
        // A one-argument call binds to this overload rather than the optional-parameter one, so it
        // always animates.
        ScrollMove(value, true);
    }

    public void ScrollMove(int value, bool isAni = true)
    {
        lastIndex += value;

        // Out of range, the index is clamped to the first or last page, which is then shown.
        if (lastIndex < 0)
        {
            lastIndex = 0;
        }
        else if (lastIndex >= itemCount)
        {
            lastIndex = itemCount - 1;
        }

        // Page 3 with spacing 0.25 targets 0.75, and an animated move takes 0.3 s.
        float locate = lastIndex * offsetValue;
        if (isAni)
        {
            DOTween.To(() => scroll.horizontalNormalizedPosition, x => scroll.horizontalNormalizedPosition = x, locate, 0.3f);
        }
        else
        {
            scroll.horizontalNormalizedPosition = locate;
        }

        CheckTheme(lastIndex);
    }
    
    void onValueChanged(Vector2 value)
    {
        CheckBgColor();
    }

    void CheckBgColor()
    {
		var brightness=0f;
        for (int i = 0; i < skinBgImageArr.Length; i++)
        {
            // Brightness falls linearly from 1 on a page to 0.4 one page away, and stays 0.4
            // beyond that. Position 0.125 is half a page from page 0, giving 1 - 0.6 * 0.5 = 0.7.
            if (Mathf.Abs(scroll.horizontalNormalizedPosition - i * offsetValue) > offsetValue)
            {
                brightness = 1 - colorScale;
            }
            else
            {
                brightness = 1 - colorScale * Mathf.Abs(scroll.horizontalNormalizedPosition - i * offsetValue) / (offsetValue);
            }

            skinBgImageArr[i].color = new Color(brightness, brightness, brightness, 1);
        }
    }
}
