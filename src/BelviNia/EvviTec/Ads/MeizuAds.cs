/*
 * Connects a Java ad plugin's banner, interstitial and splash ads to one-shot bool callbacks. Init
 * creates the Java object once, registers the receiver for event messages and sets up each ad kind
 * whose key is given. Each Show method stores the caller's callback in an AdsBase field and asks
 * Java to show. OnADCallBack later splits the pipe-separated event text, calls the stored callback
 * with true or false and clears it, so each show is answered at most once. ShowIncent and
 * ShowSplash share the incentCallBack field and the same Java "showSplash" call.
 */
using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class MeizuAds : AdsBase
    {
        public MeizuAds()
        {
        }

        /// <summary>
        /// Keys are read by position: index 0 is the banner, 1 the interstitial and 2 the splash
        /// ad. A short array or a null entry skips that kind. A repeat call keeps the Java object
        /// and registration from the first call, but runs the init call again for each key given.
        /// </summary>
        public override void Init(params string[] key)
        {
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.meizu.ads.Main");
                // Registers the receiver name "TJSDK" and the method name under which the Java
                // side reports ad events. Those event strings are the ones OnADCallBack parses.
                jo.Call("setCallBack", "TJSDK", "OnADCallBack");
            }

            if (key.Length > 0 && key[0] != null)
            {
                // bannerPos and bannerWidth are AdsBase values sent as their int values. They are
                // read here, so a later change takes effect only on another Init.
                jo.Call("initBanner", key[0], (int) bannerPos, (int) bannerWidth);
            }

            if (key.Length > 1 && key[1] != null)
            {
                jo.Call("initInsert", key[1]);
            }

            if (key.Length > 2 && key[2] != null)
            {
                jo.Call("initSplash", key[2]);
            }
        }

        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示 Banner 广告");
            // Overwrites any banner callback still pending, and that earlier one is then never
            // called. This one is answered once: true on exposure, false on onNoAD.
            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭 Banner 广告");
            jo.Call("closeBanner");
        }

        public override void ShowInsert(Action<bool> ac)
        {
            TJLog("展示插屏广告");
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        /// <summary>
        /// The incentive ad is the splash ad here. Because it shares incentCallBack with
        /// ShowSplash, whichever of the two was called last gets the result from the Splash branch
        /// below.
        /// </summary>
        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励插屏广告");
            incentCallBack = ac;
            jo.Call("showSplash");
        }

        public override void ShowSplash(Action<bool> ac)
        {
            TJLog("展示开屏广告");
            incentCallBack = ac;
            jo.Call("showSplash");
        }

        /// <summary>
        /// Banner and incentive readiness are reported as true without asking Java; only the
        /// interstitial check queries the plugin.
        /// </summary>
        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");

            return true;
        }

        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");

            bool isReady = jo.Call<bool>("isInsertReady");
            TJLog(isReady ? "插屏已加载" : "插屏没加载好");
            return isReady;
        }

        public override bool IsIncentReady()
        {
            TJLog("检测激励插频状态");

            return true;
        }

        public override void RemoveAd()
        {
            TJLog("移除广告");
            jo.Call("removeAd");
        }

        /// <summary>
        /// Messages look like "Type|event" or "Type|event|detail". A message without a '|' makes
        /// vals[1] throw, and unknown types are ignored.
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

                        // Success is signalled at exposure rather than at onADReceive. Clearing
                        // the field means a later exposure of the same banner calls nothing.
                        case "onADExposure":
                            TJLog("曝光Banner广告");
                            if (bannerCallBack != null)
                            {
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }

                            break;

                        case "onADClicked":
                            TJLog("点击Banner广告");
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
                            break;

                        case "onADClicked":
                            TJLog("点击插屏广告");
                            break;

                        case "onADClosed":
                            TJLog("关闭插屏广告");
                            // Only the close answers true. Exposure and click leave the
                            // interstitial callback pending.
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

                // This inner switch has no default, so splash events not listed here are dropped
                // without a log line.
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
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }

                            break;

                        case "onNoAD":
                            // This reads vals[2], so an "onNoAD" message without a detail part
                            // throws before any fallback runs.
                            TJLog("无开屏广告：" + vals[2]);
                            if (incentCallBack != null)
                            {
                                // Fallback: when an interstitial is ready, the pending callback
                                // goes to the shared SDK's ShowInsert, so its result comes from
                                // that ad instead; otherwise false is answered at once. The field
                                // is cleared either way.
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
