/*
 * Gives UI buttons one public method each for trying SDK features: banners, platform login and
 * logout, sharing, local notifications, rating, purchases, Game Center, native dialogs and a web
 * view. Each filled-in method forwards straight to an SDK singleton and either logs the callback
 * or ignores its result. The video and interstitial methods do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BelviNia;
using BelviNia.TJIOS;

public class iOSDemo : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    #region Ads
    static Action<string, int, Dictionary<string, string>> thirdLoginQQ;
    static Action<string, int, Dictionary<string, string>> thirdLoginWeixin;
    static Action<string, int, Dictionary<string, string>> thirdLoginWeibo;
    static Action<string, int, Dictionary<string, string>> thirdLoginPhone;

    public void ShowBanner()
    {
        // Both arguments are passed as null.
        TJSDKBase.Instance.ShowBanner(null,null);
    }

    public void HideBanner()
    {
        TJSDKBase.Instance.CloseBanner();
    }

    public void ShowVideo()
    {
    }
    public void ShowRewardVideo()
    {
    }
    public void ShowInterstitial()
    {
    }
    #endregion
    #region Login
    static Action<bool> PlatAuthorizeCallback;
    static Action AuthenticateGameCenterCallback;
    static Action<bool> RateAppCallback;
    static Action<string, bool> PayIOSCallback;
    static Action<string, bool> RestoreIOSPayCallback;
    public void LoginQQ() {
        // The callback only logs. Its string, code and dictionary arguments are not read.
        TJSDKBase.Instance.AuthorizePlatform(Platform.QQ, delegate(string arg1, int arg2, Dictionary<string, string> arg3) {
          Debug.Log("Login QQ");
          });

    }
    public void LoginWEIXIN()
    {
        TJSDKBase.Instance.AuthorizePlatform(Platform.WEIXIN, delegate (string arg1, int arg2, Dictionary<string, string> arg3) {
            Debug.Log("Login WEIXIN");
        });
    }
    public void LoginSINA() {
        TJSDKBase.Instance.AuthorizePlatform(Platform.SINA, delegate(string arg1, int arg2, Dictionary<string, string> arg3) {
            Debug.Log("Login SINA");
        });
    }
    /// <summary>
    /// Removes authorization for Platform.QQ only, whichever platform was used to log in.
    /// </summary>
    public void Logout() {
        TJSDKBase.Instance.DeleteAuthorizePlatform(Platform.QQ, delegate(string arg1, int arg2, Dictionary<string, string> arg3) {
            Debug.Log("Logout QQ");
        });
    }
    public bool IsLogined(Platform platform)
    {
        // Answers from the SDK's authorization state for the given platform.
        return TJSDKBase.Instance.IsAuthorized(platform);
    }
    #endregion
    #region Share

    public void ShowSharePanel()
    {
        // On mobile, a relative file name is saved under persistentDataPath, which matches the
        // path passed to Share below.
        Application.CaptureScreenshot("Sceenshot.png");
        // Takes two callbacks. The first gets a bool flag and the second takes no arguments, and
        // both only log.
        TJSDKBase.Instance.Share("测试内容", Application.persistentDataPath + "/Sceenshot.png", "测试标题", "http://www.demo-studio.example", 
            delegate(bool flag) {
                Debug.Log("Show Share Panel");
            }, delegate () {
                Debug.Log("关闭面板");
            });
    }

    public void DirectShare()
    {
        Application.CaptureScreenshot("Sceenshot.png");
        // Same content as ShowSharePanel, but aimed straight at Platform.QQ, with just the bool
        // callback.
        TJSDKBase.Instance.Share(Platform.QQ, "测试内容", Application.persistentDataPath + "/Sceenshot.png", "测试标题", "http://www.demo-studio.example",
            delegate (bool flag) {
                Debug.Log("Direct Share");
            });
    }
    #endregion
    #region LocalNotification
    public void AddLocalNotification()
    {
        TJSDKBase.Instance.AddLocalNotification(10, "测试推送");
    }
    public void RemoveLocalNotification()
    {
        TJSDKBase.Instance.RemoveLocalNotification();
    }
    #endregion
    #region App
    public void RateApp()
    {
        TJSDKBase.Instance.RateGame(BelviNia.Rate.RateApp.Channel.appstore);
    }
    #endregion
    #region Purchase
    public void PayGoods()
    {
        // Buys the given product ID. The callback ignores both the returned ID and the success
        // flag.
        TJSDKBase.Instance.PayIOS("com.belvinia.tcs.yy", delegate (string goodID, bool flag) {
        });
    }

    public void RestorePay()
    {
        // Asks the SDK to restore earlier purchases, with a callback that ignores its results.
        TJSDKBase.Instance.RestorePay(delegate (string goodID, bool flag) {
        });
    }
    #endregion
    #region GameCenter
    public void ConnectGameCenter() {
        // No completion callback is passed.
        TJSDKBase.Instance.AuthenticateGameCenter(null);
    }

    public void ShowLeadBoard() {
        // Reports a fixed score of 10 under the ID Score, then opens the leaderboard.
        TJSDKBase.Instance.ReportScore("Score",10);
        TJSDKBase.Instance.ShowLeaderboard();
    }
    #endregion
    #region Other

    public void ShowMessage()
    {
        TJNativeiOS.Instance.ShowMessage("message测试");
    }

    public void ShowNativeShare()
    {
        TJNativeiOS.Instance.NativeShare("原生测试", "http://www.baidu.com");
    }

    public void ShowFeedBack() {
        TJNativeiOS.Instance.FeedBack();
    }

    public void ShowMoreGame() {
        TJNativeiOS.Instance.MoreGame("demoauthor");
    }

    public void ShowWebView()
    {
        TJWebView.Instance.OpenUrl("http://www.baidu.com");
    }
    #endregion

}
