/*
 * Drives ad display through the Android Java class com.tjap.Manager, making every call as a static
 * call through jo. Init starts that class with the first key, and hasInit then gates most show and
 * readiness methods once InitSuccess sets it. Each show method stores the caller's Action<bool> in
 * one field per ad kind before asking Java to show the ad. OnADCallBack later parses
 * "Kind|event|detail" strings, answers the stored callback for that kind, clears it so it fires
 * only once, and sends analytics events for certain events.
 */
using UnityEngine;
using BelviNia.EvviTec;
using BelviNia.EvviTec.Ads;

namespace BelviNia.EvviTec.Ads
{
    public class TjapAds : AdsBase
    {

        public TjapAds()
        {

        }

        public override void Init(params string[] key)
        {
            jo = new AndroidJavaObject("com.tjap.Manager");

            // An empty key array or a null first key logs the error and returns without starting
            // the Java side; hasInit is left as it was.
            if (key.Length > 0 && key[0] != null)
            {
                jo.CallStatic("start", key[0]);
                // Names the Unity GameObject and method that receive ad results; the strings they
                // carry are parsed by OnADCallBack.
                jo.CallStatic("setCallBack", "TJSDK", "OnADCallBack");
		        // True only when bannerPos is BannerPos.up; any other position sends false.
		        jo.CallStatic("setBannerUp", bannerPos == BannerPos.up);
            }
            else
            {
                TJLog("初始化错误");
                return;
            }
        }

        public override void InitSuccess()
        {
            TJLog("初始化成功");
            // When hasInit is false, the show methods other than ShowAwake do nothing, and their
            // callbacks are never invoked.
            hasInit = true;
        }

        public override void InitFail()
        {
            TJLog("初始化失败");
            hasInit = false;
        }

        public override void ShowBanner(System.Action<bool> ac)
        {
            TJLog("展示Banner广告");
            if (hasInit)
            {
                // Only one banner callback is held; calling ShowBanner again before an answer
                // replaces the earlier one, which is then never called.
                bannerCallBack = ac;
                jo.CallStatic("showBanner");
            }
        }

        public override void CloseBanner()
        {
            TJLog("关闭Banner广告");
            if (hasInit)
                jo.CallStatic("closeBanner");
        }

        public override void ShowInsert(System.Action<bool> ac)
        {
            TJLog("展示插屏广告");
            if (hasInit)
            {
                insertCallBack = ac;
                jo.CallStatic("showInsert");
            }
        }

        public override void ShowSplash(System.Action<bool> ac)
        {
            TJLog("展示闪屏广告");
            if (hasInit)
            {
                splashCallBack = ac;
                jo.CallStatic("showSplash");
            }
        }

        public override void ShowIncent(System.Action<bool> ac)
        {
            TJLog("展示激励插屏广告");
            if (hasInit)
            {
                incentCallBack = ac;
                jo.CallStatic("showIncent");
            }
        }

        /// <summary>
        /// Unlike the other show methods this does not check hasInit. It shows a splash, so ac is
        /// answered by the splash events.
        /// </summary>
        public override void ShowAwake(System.Action<bool> ac)
        {
            TJLog("展示唤醒广告");
            // This shares the splash field, so it replaces any callback still pending from
            // ShowSplash.
            splashCallBack = ac;
            jo.CallStatic("showSplash");
        }


        public override bool IsBannerReady()
        {
            // The banner check depends only on hasInit and does not ask the Java side.
            TJLog("检测Banner状态");
            if (hasInit)
            {
                TJLog("Banner加载好啦");
                return true;
            }
            else
            {
                TJLog("Banner没加载好");
                return false;
            }
        }

        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            // The Java query is evaluated first, so it runs even when hasInit is false.
            if (jo.CallStatic<bool>("isInsertReady") && hasInit)
            {
                TJLog("插屏加载好啦");
                return true;
            }
            else
            {
                TJLog("插屏没加载好");
                return false;
            }
        }

        public override bool IsIncentReady()
        {
            TJLog("检测激励视频状态");
            if (jo.CallStatic<bool>("isIncentReady") && hasInit)
            {
                TJLog("视频加载好啦");
                return true;
            }
            else
            {
                TJLog("视频没加载好");
                return false;
            }
        }

        /// <summary>
        /// Like the banner check, splash readiness depends only on hasInit.
        /// </summary>
        public override bool IsSplashReady()
        {
            TJLog("检测开屏状态");
            if (hasInit)
            {
                TJLog("开屏加载好啦");
                return true;
            }
            else
            {
                TJLog("开屏没加载好");
                return false;
            }
        }

        /// <summary>
        /// Example: "Insert|onNoAD|3" splits into "Insert", "onNoAD" and "3", sets msg to the
        /// no-insert text with error 3 and calls insertCallBack(false). An onNoAD or onADError
        /// string needs that third part; a kind or event with no matching case leaves msg empty.
        /// </summary>
        public override void OnADCallBack(string result)
        {
            string[] results = result.Split('|');
            string msg = string.Empty;
            switch (results[0])
            {
                case "Banner":
                    switch (results[1])
                    {
                        case "onADReceive"://广告已收到
                            msg = "接收到Banner广告";
                            break;
                        case "onADExposure"://广告已曝光
                            // The banner counts as shown on exposure; the callback is cleared so
                            // later events cannot answer it again.
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }
                            TJSDKBase.Instance.AnalyzeEvent("ad_Banner");
                            msg = "曝光Banner广告";
                            break;
                        case "onADClicked"://广告被点击
                            TJSDKBase.Instance.AnalyzeEvent("banner");
                            msg = "点击Banner广告";
                            break;
                        case "onADClosed"://广告被关闭
                            msg = "关闭Banner广告";
                            break;
                        case "onNoAD":
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(false);
                                bannerCallBack = null;
                            }
                            msg = "无Banner广告,error:" + results[2];
                            break;
                    }
                    break;
                case "Insert":
                    switch (results[1])
                    {
                        case "onADReceive":
                            msg = "接收到插屏广告";
                            break;
                        case "onADOpened":
                            msg = "打开插屏广告";
                            break;
                        case "onADExposure":
                            msg = "曝光插屏广告";
                            TJSDKBase.Instance.AnalyzeEvent("Insert_success_tjap");
                            // During the game's end state an exposure also sends the game-over ad
                            // event.
                            if (PKListener.State == GameState.OnEnd)
                            {
                                TJSDKBase.Instance.AnalyzeEvent("ad_Game_over");
                            }
                            break;
                        case "onADClicked":
                            if (PKListener.State == GameState.OnEnd)
                            {
                                TJSDKBase.Instance.AnalyzeEvent("PTMS_JSCP_DJ");
                                TJSDKBase.Instance.AnalyzeEvent("game_over");
                            }
                            msg = "点击插屏广告";
                            break;
                        case "onADClosed":
                            msg = "关闭插屏广告";
                            // Unlike the banner and splash, the insert callback is answered true
                            // on close, not on exposure.
                            if (insertCallBack != null)
                            {
                                insertCallBack(true);
                                insertCallBack = null;
                            }
                            break;
                        case "onNoAD":
                            msg = "无插屏广告,error:" + results[2];
                            if (insertCallBack != null)
                            {
                                insertCallBack(false);
                                insertCallBack = null;
                            }
                            break;
                    }
                    break;
                case "Incent":
                    switch (results[1])
                    {
                        // Only a completed video answers true; an incomplete one or a missing ad
                        // answers false, and closing alone does not answer.
                        case "onADComplete":
                            msg = "完成激励视频";
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }
                            break;
                        case "onADIncomplete":
                            msg = "未完成激励视频";
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
                            break;
                        case "onADClosed":
                            msg = "关闭激励视频";
                            break;
                        case "onADClicked":
                            msg = "点击激励视频";
                            break;
                        case "onNoAD":
                            msg = "无激励视频,error:" + results[2];
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
                            break;
                    }
                    break;
                // Native events are only logged; no callback or analytics event is tied to them.
                case "Native":
                    switch (results[1])
                    {
                        case "onADReceive":
                            msg = "接收到原生广告";
                            break;
                        case "onADOpened":
                            msg = "打开原生广告";
                            break;
                        case "onADExposure":
                            msg = "曝光原生广告";
                            break;
                        case "onADClicked":
                            msg = "点击原生广告";
                            break;
                        case "onADClosed":
                            msg = "关闭原生广告";
                            break;
                        case "onNoAD":
                            msg = "无原生广告,error:" + results[2];
                            break;
                        case "onADError":
                            msg = "原生广告错误,error:" + results[2];
                            break;
                    }
                    break;
                case "Splash":
                    switch (results[1])
                    {
                        case "onADExposure":
                            msg = "曝光开屏广告";
                            TJSDKBase.Instance.AnalyzeEvent("Splash_success");
                            TJSDKBase.Instance.AnalyzeEvent("ad_open_show");
                            // The splash callback, also used by ShowAwake, is answered true on
                            // exposure.
                            if (splashCallBack != null)
                            {
                                splashCallBack(true);
                                splashCallBack = null;
                            }
                            break;
                        case "onADClicked":
                            msg = "点击开屏广告";
                            TJSDKBase.Instance.AnalyzeEvent("ad_open_click");
                            break;
                        case "onADClosed":
                            msg = "关闭开屏广告";
                            break;
                        case "onNoAD":
                            msg = "无开屏广告,error:" + results[2];
                            if (splashCallBack != null)
                            {
                                splashCallBack(false);
                                splashCallBack = null;
                            }
                            break;
                    }
                    break;
                // Awake events are only logged; ShowAwake's callback is answered through the
                // Splash branch.
                case "Awake":
                    switch (results[1])
                    {
                        case "onADExposure":
                            msg = "曝光唤醒广告";
                            break;
                        case "onADClicked":
                            msg = "点击唤醒广告";
                            break;
                        case "onADClosed":
                            msg = "关闭唤醒广告";
                            break;
                        case "onNoAD":
                            msg = "无唤醒广告,error:" + results[2];
                            break;
                    }
                    break;
            }
            // An unmatched event logs the empty msg.
            TJLog(msg);
        }
    }
}
