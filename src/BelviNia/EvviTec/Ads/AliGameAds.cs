/*
 * Wraps a Java ad object through Unity's Android bridge. Init creates the object, registers where
 * its events go, and sets up each ad slot whose key is given. The Show methods store the caller's
 * Action<bool> in a per-format field and then ask Java to show the ad. Java reports events as
 * "Type|State" strings to OnADCallBack, which answers the matching stored callback once and clears
 * it: true on success, false on no fill. When a rewarded or splash ad has no fill, the pending
 * callback is passed to another format through TJSDKBase.Instance. Init must run before any other
 * call, since every other method uses jo.
 */
using System;
using UnityEngine;

using BelviNia.TJIOS;


namespace BelviNia.EvviTec.Ads
{
    public class AliGameAds : AdsBase
    {
        public AliGameAds()
        {
        }

        public override void Init(params string[] key)
        {
            // The Java object is created, and its event target registered, only on the first call.
            // A later Init reuses it and only repeats the slot setup.
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.aligame.Main");
                jo.Call("setCallBack", "TJSDK", "OnADCallBack");
            }
            // The first key is required: without it nothing is set up and the method returns. It
            // is also sent as the first argument of every slot call below.
            if(key.Length > 0 && key[0] != null)
            {
                jo.Call("init", key[0]);
            }
            else
            {
                TJLog("初始化错误");
                return;
            }
            // Each later key sets up one slot, and a null or missing key skips that slot; for
            // example, Init("k", null, "i") sets up only the interstitial. Banner position and
            // width are read here, so SetBannerPos must come before Init. Down and wrap are sent
            // as 0, up and fill as 1.
            if(key.Length > 1 && key[1] != null)
            {
                jo.Call("initBanner", key[0], key[1], (int)bannerPos, (int)bannerWidth);
            }
            if(key.Length > 2 && key[2] != null)
            {
                jo.Call("initInsert", key[0], key[2]);
            }
            if(key.Length > 3 && key[3] != null)
            {
                jo.Call("initIncent", key[0], key[3]);
            }
            if(key.Length > 4 && key[4] != null)
            {
                jo.Call("initSplash", key[0], key[4]);
            }
        }

        public override void ShowBanner(Action<bool> ac = null)
        {
            TJLog("展示 Banner 广告");
            // Storing the callback replaces any callback still pending from an earlier call, and
            // that earlier one is then never answered. It is answered true on exposure and false
            // on no fill.
            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭 Banner 广告");
            jo.Call("closeBanner");
        }

        public override void ShowInsert(Action<bool> ac = null)
        {
            TJLog("展示插屏广告");
            // Answered in OnADCallBack: true when the interstitial closes, false on no fill.
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        public override void ShowIncent(Action<bool> ac = null)
        {
            TJLog("展示激励视频广告");
            // Answered true only on the complete event, so a close without it leaves the callback
            // pending. On no fill the callback may be passed on to an interstitial.
            incentCallBack = ac;
            jo.Call("showIncent");
        }

        public override void ShowSplash(Action<bool> ac = null)
        {
            TJLog("展示开屏广告");
            // Answered true when the splash closes. On no fill the callback may be passed on to a
            // rewarded ad.
            splashCallBack = ac;
            jo.Call("showSplash");
        }

        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            // Always reports ready without asking the Java side.
            return true;
        }

        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            // Asks the Java object directly; nothing is loaded here when it is not ready.
            bool ret = jo.Call<bool>("isInsertReady");
            TJLog(ret == false ? "插屏没加载好" : "插屏已加载");
            return ret;
        }

        public override bool IsIncentReady()
        {
            TJLog("检测激励插频状态");
            bool ret = jo.Call<bool>("isIncentReady");
            TJLog(ret == false ? "激励视频没加载好" : "激励视频已加载");
            return ret;
        }


        #region -- 回调处理 --
        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            // Expects at least "Type|State"; for example, "Insert|onADClosed" gives strs[0] =
            // "Insert" and strs[1] = "onADClosed". A message without a '|' makes strs[1] throw,
            // and types other than the four below are ignored.
            string[] strs = str.Split('|');
            switch (strs[0])
            {
                case AdsTypes.banner:
                    switch (strs[1])
                    {
                        case AdsStates.recive:
                            TJLog("收到Banner广告");
                            break;
                        case AdsStates.noAD:
                            TJLog("无Banner广告");
                            // Each answer is followed by clearing the field, so a second event for
                            // the same ad cannot call the caller again.
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(false);
                                bannerCallBack = null;
                            }
                            break;
                        case AdsStates.exposure:
                            TJLog("曝光Banner广告");
                            if (bannerCallBack != null)
                            {
                                // Exposure, not a click or a close, is what counts as a shown
                                // banner.
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }
                            break;
                        case AdsStates.clicked:
                            TJLog("点击Banner广告");
                            break;
                        case AdsStates.closed:
                            TJLog("关闭Banner广告");
                            break;
                        default:
                            TJLog("其它Banner回调：" + strs[1]);
                            break;
                    }
                    break;

                case AdsTypes.insert:
                    switch(strs[1])
                    {
                        case AdsStates.recive:
                            TJLog("收到插屏广告");
                            break;
                        case AdsStates.noAD:
                            TJLog("无插屏广告");
                            if(insertCallBack != null)
                            {
                                insertCallBack(false);
                                insertCallBack = null;
                            }
                            break;
                        case AdsStates.open:
                            TJLog("打开插屏广告");
                            break;
                        case AdsStates.exposure:
                            TJLog("曝光插屏广告");
                            break;
                        case AdsStates.clicked:
                            TJLog("点击插屏广告");
                            break;
                        case AdsStates.closed:
                            TJLog("关闭插屏广告");
                            if(insertCallBack != null)
                            {
                                // Success is reported only once the interstitial closes, so the
                                // caller resumes after the ad is gone.
                                insertCallBack(true);
                                insertCallBack = null;
                            }
                            break;
                        default:
                            TJLog("其它插屏回调：" + strs[1]);
                            break;
                    }
                    break;

                case AdsTypes.incent:
                    switch(strs[1])
                    {
                        case AdsStates.recive:
                            TJLog("收到激励视频广告");
                            break;
                        case AdsStates.noAD:
                            TJLog("无激励视频广告");
                            if(incentCallBack != null)
                            {
                                // Falls back to an interstitial when one is ready: the pending
                                // callback goes to TJSDKBase.Instance.ShowInsert, whose result
                                // then answers the caller. Otherwise the caller gets false. The
                                // field is cleared either way, so this branch does not answer the
                                // caller again.
                                if(TJSDKBase.Instance.IsInsertReady())
                                {
                                    TJSDKBase.Instance.ShowInsert(incentCallBack);
                                }
                                else
                                {
                                    incentCallBack(false);
                                }
                                incentCallBack = null;
                            }
                            break;
                        case AdsStates.open:
                            TJLog("打开激励视频广告");
                            break;
                        case AdsStates.exposure:
                            TJLog("曝光激励视频广告");
                            break;
                        case AdsStates.clicked:
                            TJLog("点击激励视频广告");
                            break;
                        case AdsStates.closed:
                            TJLog("关闭激励视频广告");
                            break;
                        case AdsStates.complete:
                            TJLog("完成激励视频广告");
                            if(incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }
                            break;
                        default:
                            TJLog("其它激励插屏回调：" + strs[1]);
                            break;
                    }
                    break;

                case AdsTypes.splash:
                    switch(strs[1])
                    {
                        case AdsStates.exposure:
                            TJLog("曝光开屏广告");
                            break;
                        case AdsStates.clicked:
                            TJLog("点击开屏广告");
                            break;
                        case AdsStates.closed:
                            TJLog("关闭开屏广告");
                            if (splashCallBack != null)
                            {
                                splashCallBack(true);
                                splashCallBack = null;
                            }
                            break;
                        case AdsStates.noAD:
                            // No-fill messages for the splash must carry a third field, or strs[2]
                            // throws.
                            TJLog("无开屏广告：" + strs[2]);
                            if (splashCallBack != null)
                            {
                                // The same fallback one step up: a missing splash is replaced by a
                                // rewarded ad if one is ready, otherwise the caller gets false.
                                // Splash states not listed here, such as a received ad, are
                                // ignored.
                                if (TJSDKBase.Instance.IsIncentReady())
                                {
                                    TJSDKBase.Instance.ShowIncent(splashCallBack);
                                }
                                else
                                {
                                    splashCallBack(false);
                                }
                                splashCallBack = null;
                            }
                            break;
                    }
                    break;
            }
        }
        #endregion
    }
}
