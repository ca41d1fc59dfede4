/*
 * Connects a Java ad plugin that needs an app-level init to one-shot bool callbacks for banner,
 * interstitial and splash ads. Init creates a fresh Java object on each call and requires key 0;
 * without it Init logs an error and returns before any ad kind is set up. Show methods store the
 * caller's callback in an AdsBase field and ask Java to show. OnADCallBack answers that callback
 * from the event text and clears it. The incentive ad is the splash ad, and its readiness is the
 * hasSplash flag.
 */
using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class OppoAds : AdsBase
    {
        public OppoAds()
        {
        }

        /// <summary>
        /// Keys: 0 app, 1 banner, 2 interstitial, 3 splash. A null or missing entry after index 0
        /// just skips that ad kind.
        /// </summary>
        public override void Init(params string[] key)
        {
            // The Java object is created before key 0 is checked, so it is replaced even when Init
            // then stops early.
            jo = new AndroidJavaObject("com.oppo.ads.Main");
            if (key.Length > 0 && key[0] != null)
            {
                jo.Call("init", key[0]);
            }
            else
            {
                TJLog("初始化错误");
                return;
            }

            if (key.Length > 1 && key[1] != null)
            {
                jo.Call("initBanner", key[1], (int) bannerPos, (int) bannerWidth);
            }

            if (key.Length > 2 && key[2] != null)
            {
                jo.Call("initInsert", key[2]);
            }

            if (key.Length > 3 && key[3] != null)
            {
                jo.Call("initSplash", key[3]);
                // IsIncentReady reads only this flag, and nothing in this class sets it back to
                // false.
                hasSplash = true;
            }
        }

        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示Banner广告");
            // Replaces any pending banner callback. It is answered true on exposure or false on
            // onNoAD.
            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭Banner广告");
            jo.Call("closeBanner");
        }

        public override void ShowInsert(Action<bool> ac)
        {
            TJLog("展示插屏广告");
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励开屏广告");
            incentCallBack = ac;
            // The incentive ad uses the splash ad, so the Splash branch of OnADCallBack answers
            // it.
            jo.Call("showSplash");
        }

        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            bool isReady = jo.Call<bool>("isBannerReady");
            TJLog(isReady ? "Banner加载好啦" : "Banner没加载好");
            return isReady;
        }

        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            bool isReady = jo.Call<bool>("isInsertReady");
            TJLog(isReady ? "插屏加载好啦" : "插屏没加载好");
            return isReady;
        }

        public override bool IsIncentReady()
        {
            TJLog("检测激励开屏状态");
            // True as soon as a splash key was configured, whether or not Java has loaded an ad.
            bool isReady = hasSplash;
            TJLog(isReady ? "激励开屏已加载" : "激励开屏没加载好");
            return isReady;
        }

        /// <summary>
        /// Messages look like "Type|event" with an optional detail. A message without a '|' throws
        /// on vals[1], and unlisted types or events are ignored without logging.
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
                            TJLog("接收到Banner广告");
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

                            break;
                    }

                    break;

                case "Insert":
                    switch (vals[1])
                    {
                        case "onADReceive":
                            TJLog("已收到插屏广告");
                            break;

                        case "onNoAD":
                            // Reads vals[2], so this "onNoAD" message must carry a detail part
                            // or the method throws.
                            TJLog("无插屏广告:" + vals[2]);
                            if (insertCallBack != null)
                            {
                                insertCallBack(false);
                                insertCallBack = null;
                            }

                            break;

                        case "onADExposure":
                            TJLog("曝光插屏广告");
                            break;

                        case "onADClosed":
                            // Only the close answers the interstitial callback with true;
                            // onADExposure only logs.
                            TJLog("关闭插屏广告");
                            if (insertCallBack != null)
                            {
                                insertCallBack(true);
                                insertCallBack = null;
                            }

                            break;
                    }

                    break;

                case "Splash":
                    switch (vals[1])
                    {
                        case "onADExposure":
                            TJLog("曝光开屏广告");
                            break;

                        case "onADClicked":
                            TJLog("点击开屏广告");
                            break;

                        case "onADClosed":
                            TJLog("关闭开屏广告");
                            // Closing the splash answers true. No completion event is checked for
                            // the incentive ad here.
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }

                            break;

                        case "onNoAD":
                            // Logs nothing. If an interstitial is ready it takes over the pending
                            // callback; otherwise false is answered at once. The field is cleared
                            // either way.
                            if (incentCallBack != null)
                            {
                                if (TJSDKBase.Instance.IsInsertReady())
                                {
                                    TJSDKBase.Instance.ShowInsert(incentCallBack, null);
                                }
                                else
                                {
                                    incentCallBack(false);
                                }

                                incentCallBack = null;
                            }

                            break;
                    }

                    break;
            }
        }
    }
}
