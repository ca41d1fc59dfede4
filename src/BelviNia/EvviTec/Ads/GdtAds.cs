/*
 * Bridges the game to an Android ad library through one AndroidJavaObject. Init creates that
 * object and registers ad units from a key array, the Show and Close methods forward requests to
 * it, and OnADCallBack receives pipe-separated event strings back and answers the pending
 * Action<bool> for each ad kind. Most Show, Close and readiness calls first go through CheckState.
 * CheckState reads the ad location state from TJSDKBase.Instance and, once that state allows ads,
 * runs a first Init lazily with the keys saved in mKey. Each stored callback is cleared right
 * after it is answered or handed on, so later events for the same ad do not answer it again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using BelviNia.TJIOS;
using BelviNia;

namespace BelviNia.EvviTec.Ads
{
    /*******************************
	 * GDT 广点通
	 * GdtAds
	 * ****************************/
    public class GdtAds : AdsBase
    {
        public GdtAds() : base() { }

        /// <summary>
        /// Key slots: key[0] is required and goes into every unit's init call, and key[1], key[2]
        /// and key[3] add the banner, insert and splash units. A null or missing slot skips only
        /// that unit. Example with keys {"A", null, "C"}: init("A") and initInsert("A", "C") run,
        /// the banner and splash are skipped, and hasSplash stays false.
        /// </summary>
        public override void Init(params string[] key)
        {
            // The keys are stored before the state check so that a later CheckState can run the
            // deferred Init with these same keys once the ad state opens.
            mKey = key;
            // A first Init runs inside CheckState (its lazy Init); going on here would make each call twice.
            bool lazy = !hasInit;
            // If CheckState fails on the very first call, hasInit stays false and nothing is sent
            // to Java. The next call that finds the state UnKnow or Open runs Init then.
            if (!CheckState() || lazy) return;
            hasInit = true;
           
            // The Java object is created and given its callback target only once. A second Init
            // reuses it and only repeats the init and unit calls.
            if (jo == null)
            {
               jo = new AndroidJavaObject("com.gdt.dynamic.Main");
               jo.Call("initLoad");
               // Hands the Java side the strings TJSDK and OnADCallBack, the second matching this
               // class's event handler name.
               jo.Call("setCallBack", "TJSDK", "OnADCallBack");
            }

           
            if (key.Length > 0 && key[0] != null)
            {
                jo.Call("init", key[0]);
            }
            else
            {
                TJLog("初始化错误");
                // Without key[0] no unit is set up, and hasInit is already true, so CheckState
                // will not retry this Init lazily.
                return;
            }

            if (key.Length > 1 && key[1] != null)
            {
                // bannerPos and bannerWidth are inherited from AdsBase and cast to int for the
                // Java call.
                jo.Call("initBanner",key[0], key[1], (int)bannerPos, (int)bannerWidth);
            }

            if (key.Length > 2 && key[2] != null)
            {
                jo.Call("initInsert",key[0], key[2]);
            }

            if (key.Length > 3 && key[3] != null)
            {
                jo.Call("initSplash", key[0], key[3]);
                // This is the only place hasSplash is set, and IsIncentReady reports false until
                // it is.
                hasSplash = true;
            }
        }


        /// <summary>
        /// Returns true only for the UnKnow and Open states. UnInit and Close log and return false,
        /// and any other state returns false without a log.
        /// </summary>
        bool CheckState()
        {
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnKnow|| TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open)
            {
                if (!hasInit)
                {
                    // The flag is set before the call so the nested Init sees it and runs its
                    // body. Left false, the nested Init would reach this branch again and recurse
                    // without end.
                    hasInit = true;
                    Init(mKey);
                } 
                return true;
            }
            else if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
            {
                TJLog("AdLoc UnInit");
                return false;
            }
            else if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Close)
            {
                TJLog("AdLoc Close");
                return false;
            }
            return false;
        }

        /// <summary>
        /// The callback is saved before the Java call and is answered later from OnADCallBack: true
        /// on the banner's exposure event and false on its no-ad event. When CheckState fails, the
        /// callback is never called and any earlier pending banner callback stays.
        /// </summary>
        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示 Banner 广告");
            if (!CheckState()) return;
            // A second call before the result arrives replaces the earlier callback, which then
            // gets no answer.
            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭 Banner 广告");
            if (!CheckState()) return;
            jo.Call("closeBanner");
        }

        /// <summary>
        /// Answered from the Insert events: false on no ad and true when the ad closes, while
        /// exposure only sends analytics.
        /// </summary>
        public override void ShowInsert(Action<bool> ac)
        {
            TJLog("展示插屏广告");
            if (!CheckState()) return;
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        /// <summary>
        /// Answered from the IncentInsert events: false on no ad and true on close.
        /// </summary>
        public override void ShowIncentInsert(Action<bool> ac)
        {
            TJLog("展示激励插屏广告");
            if (!CheckState()) return;
            incentInsertCallBack = ac;
            jo.Call("showIncentInsert");
        }

        /// <summary>
        /// Shares incentCallBack and the Java showSplash call with ShowSplash, so both requests are
        /// answered by the Splash events in OnADCallBack.
        /// </summary>
        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励插屏广告");
            if (!CheckState()) return;
            incentCallBack = ac;
            jo.Call("showSplash");
        }

        //开屏接口
        public override void ShowSplash(Action<bool> ac)
        {
            TJLog("展示开屏广告");
            if (!CheckState()) return;
            // Answered true when the splash closes. On no ad, the request may move on to an insert
            // ad, as the Splash branch of OnADCallBack shows.
            incentCallBack = ac;
            jo.Call("showSplash");
        }

        /// <summary>
        /// Answered true when the native ad opens and false on its no-ad or error event.
        /// </summary>
        public override void ShowNative(Action<bool> ac)
        {
            TJLog("展示原生广告");
            if (!CheckState()) return;
            nativeCallBack = ac;
            jo.Call("showNative");
        }

        /// <summary>
        /// Stores no callback, so the caller gets no result from this request.
        /// </summary>
        public override void ShowAwake(Action<bool> ac)
        {
            TJLog("展示唤醒广告");
            if (!CheckState()) return;
            jo.Call("showAwake");
        }

        public override void CloseNative()
        {
            TJLog("关闭原生广告");
            if (!CheckState()) return;
            jo.Call("closeNative");
        }


        /// <summary>
        /// Does not query the Java object. The answer is just the CheckState result, so it is true
        /// whenever the state is UnKnow or Open.
        /// </summary>
        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            bool ret = CheckState();
            TJLog(ret ? "Banner加载好啦" : "Banner没加载好");
            return ret;
        }

        /// <summary>
        /// Java is asked only after the state check passes; otherwise no Java call is made and
        /// false is returned.
        /// </summary>
        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            if (!CheckState()) return false;
            bool ret = jo.Call<bool>("isInsertReady");
            TJLog(ret ? "插屏已加载" : "插屏没加载好");
            return ret;
        }


        /// <summary>
        /// True needs both a splash slot given at Init (key[3]) and an allowed state. With
        /// hasSplash false, the &amp;&amp; skips CheckState, so no lazy Init starts from here.
        /// </summary>
        public override bool IsIncentReady()
        {
            TJLog("检测激励开屏状态");
            bool ret = hasSplash && CheckState();
            TJLog(ret ? "激励开屏已加载" : "激励开屏没加载好");
            return ret;
        }

        /// <summary>
        /// Calls Java without the state check, so jo must already exist, which takes an Init that
        /// got past CheckState.
        /// </summary>
        public override void RemoveAd()
        {
            TJLog("移除广告");
            jo.Call("removeAd");
        }

        /// <summary>
        /// Maps native event names to the small ids switched on below. It is static, so one table
        /// is built and shared by every GdtAds instance.
        /// </summary>
        static Dictionary<string, int> nativeEventIds;

        /// <summary>
        /// Messages are split on '|' into the ad kind, the event name and, for some events, a
        /// detail, so each message of a handled kind needs at least two fields. Example:
        /// "Insert|onADClosed" answers a pending insertCallBack with true and clears it. An unknown
        /// kind matches no case and only gets the log line.
        /// </summary>
        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            string[] vals = str.Split('|');
            switch (vals[0])
            {
                case "Banner":
                    switch (vals[1])
                    {
                        case "onADReceive":
                            TJLog("收到Banner广告");
                            break;
                        case "onNoAD":
                            TJLog("无Banner广告");
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(false);
                                bannerCallBack = null;
                            }
                            break;
                        case "onADExposure":
                            TJLog("曝光Banner广告");
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }
                            // The analytics event is sent on every banner exposure, whether or not
                            // a callback was pending.
                            TJSDKBase.Instance.AnalyzeEvent("ad_Banner");
                            break;
                        case "onADClicked":
                            TJLog("点击Banner广告");
                            TJSDKBase.Instance.AnalyzeEvent("PTMS_HF_DJ");
                            TJSDKBase.Instance.AnalyzeEvent("banner");
                            break;
                        case "onADClosed":
                            TJLog("关闭Banner广告");
                            break;
                        default:
                            TJLog("其它Banner回调：" + vals[1]);
                            break;
                    }
                    break;
                case "Insert":
                    switch (vals[1])
                    {
                        case "onADReceive":
                            TJLog("收到插屏广告");
                            break;
                        case "onNoAD":
                            TJLog("无插屏广告");
                            if (insertCallBack != null)
                            {
                                insertCallBack(false);
                                insertCallBack = null;
                            }
                            break;
                        case "onADOpened":
                            TJLog("打开插屏广告");
                            break;
                        case "onADExposure":
                            TJLog("曝光插屏广告");
                            TJSDKBase.Instance.AnalyzeEvent("Insert_success");
                            // The extra end-of-game events are sent only while PKListener reports
                            // the OnEnd game state.
                            if (PKListener.State == GameState.OnEnd)
                            {
                                TJSDKBase.Instance.AnalyzeEvent("ad_Game_over");
                            }
                            break;
                        case "onADClicked":
                            TJLog("点击插屏广告");
                            if (PKListener.State == GameState.OnEnd)
                            {
                                TJSDKBase.Instance.AnalyzeEvent("PTMS_JSCP_DJ");
                                TJSDKBase.Instance.AnalyzeEvent("game_over");
                            }
                            break;
                        case "onADClosed":
                            TJLog("关闭插屏广告");
                            if (insertCallBack != null)
                            {
                                insertCallBack(true);
                                insertCallBack = null;
                            }
                            break;
                        default:
                            TJLog("其它插屏回调：" + vals[1]);
                            break;
                    }
                    break;
                //开屏回调
                case "Splash":
                    switch (vals[1])
                    {
                        case "onADExposure":
                            TJLog("曝光开屏广告");
                            TJSDKBase.Instance.AnalyzeEvent("Incent_success");
                            TJSDKBase.Instance.AnalyzeEvent("ad_open_show");
                            break;
                        case "onADClicked":
                            TJLog("点击开屏广告");
                            TJSDKBase.Instance.AnalyzeEvent("ad_open_click");
                            break;
                        case "onADClosed":
                            TJLog("关闭开屏广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }
                            break;
                        case "onNoAD":
                            // This event reads a third field, vals[2], so its message must carry
                            // one.
                            TJLog("无开屏广告：" + vals[2]);

                            if (incentCallBack != null)
                            {
                                // A missing splash tries an insert ad instead. The same callback
                                // is passed to TJSDKBase.ShowInsert so the caller receives that
                                // ad's result, and only when no insert is ready is it answered
                                // false.
                                if (TJSDKBase.Instance.IsInsertReady())
                                {
                                    TJSDKBase.Instance.ShowInsert(incentCallBack, null);
                                }
                                else
                                {
                                    incentCallBack(false);
                                }
                                // The field is cleared in both branches; after the hand-off the
                                // answer comes through ShowInsert, not through this field.
                                incentCallBack = null;
                            }
                            break;
                    }
                    break;
                case "Native":
                    // The table is built on the first Native message only.
                    if (nativeEventIds == null)
                    {
                        nativeEventIds = new Dictionary<string, int>(7);
                        nativeEventIds.Add("onADReceive", 0);
                        nativeEventIds.Add("onNoAD", 1);
                        nativeEventIds.Add("onADOpened", 2);
                        nativeEventIds.Add("onADExposure", 3);
                        nativeEventIds.Add("onADClicked", 4);
                        nativeEventIds.Add("onADClosed", 5);
                        nativeEventIds.Add("onADError", 6);
                    }
                    int eventId;
                    // Event names not in the table go to the else branch and are only logged.
                    if (nativeEventIds.TryGetValue(vals[1], out eventId))
                    {
                        switch (eventId)
                        {
                            case 0: TJLog("收到原生广告"); break;
                            case 1:
                                TJLog("无原生广告");
                                if (nativeCallBack != null)
                                {
                                    nativeCallBack(false);
                                    nativeCallBack = null;
                                }
                                break;
                            // Native ads report success on open, where Banner reports it on
                            // exposure and Insert on close.
                            case 2:
                                TJLog("打开原生广告");
                                if (nativeCallBack != null)
                                {
                                    nativeCallBack(true);
                                    nativeCallBack = null;
                                }
                                break;
                            case 3: TJLog("曝光原生广告"); break;
                            case 4: TJLog("点击原生广告"); break;
                            case 5: TJLog("关闭原生广告"); break;
                            case 6:
                                // The error event reads a third field, vals[2].
                                TJLog("原生广告错误：" + vals[2]);
                                if (nativeCallBack != null)
                                {
                                    nativeCallBack(false);
                                    nativeCallBack = null;
                                }
                                break;
                        }
                    }
                    else
                    {
                        TJLog("其它原生回调：" + vals[1]);
                    }
                    break;
                case "IncentInsert":
                    switch (vals[1])
                    {
                        case "onADReceive":
                            TJLog("收到激励插屏广告");
                            break;
                        case "onNoAD":
                            TJLog("无激励插屏广告");
                            if (incentInsertCallBack != null)
                            {
                                incentInsertCallBack(false);
                                incentInsertCallBack = null;
                            }
                            break;
                        case "onADOpened":
                            TJLog("打开激励插屏广告");
                            break;
                        case "onADExposure":
                            TJLog("曝光激励插屏广告");
                            break;
                        case "onADClicked":
                            TJLog("点击激励插屏广告");
                            break;
                        case "onADClosed":
                            TJLog("关闭激励插屏广告");
                            if (incentInsertCallBack != null)
                            {
                                incentInsertCallBack(true);
                                incentInsertCallBack = null;
                            }
                            break;
                        default:
                            TJLog("其它激励插屏回调：" + vals[1]);
                            break;
                    }
                    break;

            }
        }
    }
}
