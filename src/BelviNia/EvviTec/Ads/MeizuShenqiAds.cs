/*
 * Connects a Java ad plugin's banner, interstitial and rewarded video ads to one-shot bool
 * callbacks. Init builds the Java object once, registers the event receiver and sets up each ad
 * kind whose key is present. Each Show method stores the caller's callback in an AdsBase field and
 * asks Java to show. OnADCallBack splits the pipe-separated event text, answers the matching
 * callback and clears it, so each show is answered at most once. Unlike the banner and
 * interstitial, the rewarded path has its own Java readiness check and pays out only on a
 * completion event.
 */
using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class MeizuShenqiAds : AdsBase
    {
        public MeizuShenqiAds()
        {
        }

        /// <summary>
        /// Key 0 is the banner, 1 the interstitial and 2 the rewarded video. A missing or null
        /// entry skips that kind, and a repeat call reuses the Java object made the first time.
        /// </summary>
        public override void Init(params string[] key)
        {
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.meizu.ads.Main");
                jo.Call("setCallBack", "TJSDK", "OnADCallBack");
            }

            if (key.Length > 0 && key[0] != null)
            {
                // The banner is always full width: the field is overwritten and fill is
                // sent instead of the configured width.
                bannerWidth = BannerWidth.fill;
                jo.Call("initBanner", key[0], (int) bannerPos, (int) BannerWidth.fill);
            }

            if (key.Length > 1 && key[1] != null)
            {
                jo.Call("initInsert", key[1]);
            }

            if (key.Length > 2 && key[2] != null)
            {
                jo.Call("initVideo", key[2]);
            }
        }

        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示 Banner 广告");
            // Replaces any banner callback still pending. The new one is answered true on exposure
            // or false on onNoAD.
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
            // Answered true on the interstitial's onADClosed and false on its onNoAD; the other
            // insert events only log.
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励插屏广告");
            // The result arrives only through the Incent branch of OnADCallBack. It is true on
            // onADComplete, and false on an early close or when there is no ad and no interstitial
            // to fall back to.
            incentCallBack = ac;

            jo.Call("showVideo");
        }

        /// <summary>
        /// Banner readiness is always true here, while interstitial and video readiness are asked
        /// of Java.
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
            TJLog("检测激励视频状态");

            // Asks Java whether a video is loaded. A true result here does not change what onNoAD
            // does later.
            bool isReady = jo.Call<bool>("isVideoReady");
            TJLog(isReady ? "激励视频已加载" : "激励视频没加载好");
            return isReady;
        }

        public override void RemoveAd()
        {
            TJLog("移除广告");
            jo.Call("removeAd");
        }

        /// <summary>
        /// Messages look like "Type|event" with an optional detail. A message without a '|' throws
        /// on vals[1], and unknown types are ignored.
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

                // Incent events answer the callback stored by ShowIncent.
                case "Incent":
                    switch (vals[1])
                    {
                        case "onADReceive":
                            TJLog("收到激励视频广告");
                            break;

                        case "onNoAD":
                            TJLog("无激励视频广告");
                            if (incentCallBack != null)
                            {
                                // With no video available, a ready interstitial is shown instead
                                // and answers the same callback through its own close or no-ad
                                // event. If none is ready, false is answered at once. The field is
                                // cleared in both cases.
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

                        case "onADOpened":
                            TJLog("打开激励视频广告");
                            break;

                        case "onADExposure":
                            TJLog("曝光激励视频广告");
                            break;

                        case "onADClicked":
                            TJLog("点击激励视频广告");
                            break;

                        case "onADClosed":
                            // The reward depends only on onADComplete, which clears the callback, so
                            // a close that still finds it waiting was early and answers false.
                            TJLog("关闭激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
                            break;

                        // A completion that arrives after the field was already cleared, for
                        // example after an early close, calls nothing.
                        case "onADComplete":
                            TJLog("完成激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }

                            break;

                        // Unlisted incentive events only log and leave any pending callback
                        // waiting.
                        default:
                            TJLog("其它激励插屏回调：" + vals[1]);
                            break;
                    }

                    break;
            }
        }
    }
}
