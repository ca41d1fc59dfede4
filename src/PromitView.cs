/*
 * Drives one overlay that shows one of four panels at a time: a short message (ToastObj), a
 * two-button prompt with callbacks (HintObj), and two coin panels found by child name. Each show
 * method turns the root object on and the other panels off, and the click and close handlers turn
 * the root off again. The static _instance lets other code reach the overlay, and isShow tracks
 * only the second coin panel.
 */
using GameFramework;
using GameFramework.SimpleCanvasView;
using GameFramework.SimpleGame;
using SnakeBalls;
using UnityEngine;
using UnityEngine.UI;

public class PromitView : MonoBehaviour
{
    public static PromitView _instance;


    public Text ToastText;
    public Text HintText;
    public Text YesBtnText;
    public Text NoBtnText;
    public GameObject ToastObj;
    public GameObject HintObj;

    private GameObject deficitCoin;
    public GameObject dicfeCoin2;
    public Text freeCoin;

    public bool isShow;
        


    private void Awake()
    {
        // The static field is overwritten on every Awake, so it always points at the most recently
        // awakened overlay. If a child with either name is missing, Find returns null and the
        // .gameObject access throws.
        _instance = this;
        deficitCoin= this.transform.Find("deficeCoin").gameObject;
        // dicfeCoin2 is public but reassigned here, so any value set in the Inspector is replaced
        // by the child lookup.
        dicfeCoin2 = this.transform.Find("deficeCoin2").gameObject;
        deficitCoin.gameObject.SetActive(false);
        dicfeCoin2.gameObject.SetActive(false);
    }

    public System.Action YesAct;
    public System.Action NoAct;

    /// <summary>
    /// 显示提示框
    /// </summary>
    /// <param name="msg">显示的文字</param>
    /// <param name="yes">点击确定按钮的回调</param>
    /// <param name="no">点击取消按钮的回调</param>
    /// <param name="yesText">确定按钮的文字</param>
    /// <param name="noText">取消按钮的文字</param>
    public void Hint(string msg, System.Action yes, System.Action no, string yesText, string noText)
    {
        this.gameObject.SetActive(true);
        HintText.text = msg;
        // The callbacks are replaced on every call, so ClickYes and ClickNo always run the pair
        // given by the latest Hint.
        YesAct = yes;
        NoAct = no;
        YesBtnText.text = yesText;
        NoBtnText.text = noText;
        ToastObj.gameObject.SetActive(false);
        HintObj.gameObject.SetActive(true);
        deficitCoin.SetActive(false);
        dicfeCoin2.SetActive(false);
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="msg">显示的文字</param>
    public void Toast(string msg)
    {
        this.gameObject.SetActive(true);
        ToastText.text = msg;
        HintObj.gameObject.SetActive(false);
        ToastObj.gameObject.SetActive(true);
        deficitCoin.SetActive(false);
        dicfeCoin2.SetActive(false);
    }
    /// <summary>
    /// 点击确定按钮
    /// </summary>
    public void ClickOk()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 点击确定按钮
    /// </summary>
    public void ClickYes()
    {
        this.gameObject.SetActive(false);
        // The overlay is hidden before the callback runs, so a callback that calls Hint or Toast
        // again leaves the overlay visible with its new content.
        YesAct.Invoke();
    }
    /// <summary>
    /// 点击取消按钮
    /// </summary>
    public void ClickNo()
    {
        this.gameObject.SetActive(false);
        NoAct.Invoke();
    }

    public void ShowDeficCoin()
    {
        this.gameObject.SetActive(true);
        deficitCoin.SetActive(true);
        HintObj.gameObject.SetActive(false);
        ToastObj.gameObject.SetActive(false);
        dicfeCoin2.gameObject.SetActive(false);
    }

    public void ShowDeficCoin2()
    {
        this.gameObject.SetActive(true);
        dicfeCoin2.gameObject.SetActive(true);
        HintObj.gameObject.SetActive(false);
        ToastObj.gameObject.SetActive(false);
        deficitCoin.SetActive(false);
        // isShow is cleared only by OnCloseClick2; hiding this panel through Hint, Toast or
        // OnBuyCoinClick leaves it true.
        isShow = true;
        // The label appends PrefData.ADTimes over a fixed 5; for example, 3 gives the suffix 3/5.
        freeCoin.text= "免费金币"+PrefData.ADTimes+"/5";
    }

    public void OnCloseClick()
    {
        this.gameObject.SetActive(false);
        deficitCoin.SetActive(false);
    }

    public void OnCloseClick2()
    {
        this.gameObject.SetActive(false);
        dicfeCoin2.SetActive(false);
        isShow = false;
    }

    public void OnBuyCoinClick()
    {
        this.gameObject.SetActive(false);
        HintObj.gameObject.SetActive(false);
        ToastObj.gameObject.SetActive(false);
        dicfeCoin2.gameObject.SetActive(false);
        deficitCoin.SetActive(false);
        // The root and all four panels are switched off before control passes to the coin purchase
        // view.
        UISceneManager.Instance.OnBuyCoinView();
    }
   

}
