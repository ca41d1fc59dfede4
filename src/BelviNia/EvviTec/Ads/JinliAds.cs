/*
 * Connects to an Android ad library through a Java object for banner, insert and splash ads, with
 * no ad location state check. Init builds the object and sets up each unit whose key slot is
 * filled. The Show methods store an Action<bool> and call Java, and OnADCallBack answers that
 * callback from the pipe-separated events Java reports. Each callback is cleared once answered,
 * and a splash that finds no ad falls back to an insert ad through TJSDKBase.
 */
using System;
using UnityEngine;
using LitJson;

using BelviNia.TJIOS;
using BelviNia;

namespace BelviNia.EvviTec.Ads
{
    /*******************************
	 * 金立
	 * JinliAds
	 * ****************************/
    public class JinliAds : AdsBase
    {

        public JinliAds() : base() { }

        /// <summary>
        /// Creates a new Java object on every call, so a second Init replaces the one the Show
        /// calls use. The slots are key[0] for the banner, key[1] for the insert and key[2] for the
        /// splash, and a null or missing slot skips that unit.
        /// </summary>
        public override void Init(params string[] key)
        {
            jo = new AndroidJavaObject("com.jinli.ads.Main");

            if (key.Length > 0 && key[0] != null)
            {
                jo.Call("initBanner", key[0], (int)bannerPos, (int)bannerWidth);
            }

            if (key.Length > 1 && key[1] != null)
            {
                jo.Call("initInsert", key[1]);
            }

            if (key.Length > 2 && key[2] != null)
            {
                jo.Call("initSplash", key[2]);
                // IsIncentReady reads only this flag.
                hasSplash = true;
            }
        }

        /// <summary>
        /// Answered true on banner exposure and false on no ad. A new call replaces a callback that
        /// is still pending.
        /// </summary>
        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示Banner广告");

            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭Banner广告");
            jo.Call("closeBanner");
        }

        /// <summary>
        /// Answered false on no ad and true on close.
        /// </summary>
        public override void ShowInsert(Action<bool> ac)
        {
            TJLog("展示插屏广告");

            insertCallBack = ac;
            jo.Call("showInsert");
        }

        /// <summary>
        /// Drives the splash unit, so the result comes from the Splash events.
        /// </summary>
        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励开屏广告");
            incentCallBack = ac;
            jo.Call("showSplash");
        }

        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            if (jo.Call<bool>("isBannerReady"))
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
            if (jo.Call<bool>("isInsertReady"))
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

        /// <summary>
        /// Does not ask the Java side; true only means a splash slot was given at Init, not that an
        /// ad is loaded.
        /// </summary>
        public override bool IsIncentReady()
        {
            TJLog("检测激励开屏状态");
            bool ret = hasSplash;
            TJLog(ret ? "激励开屏已加载" : "激励开屏没加载好");
            return ret;
        }

        /// <summary>
        /// Only the Banner, Insert and Splash kinds are handled. Other kinds and unlisted events
        /// are ignored, since none of these switches has a default. Example: "Insert|onNoAD|x" logs
        /// x and answers a pending insertCallBack with false.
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
                            // This event reads a third field, vals[2].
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
                            TJLog("关闭插屏广告");
                            if (insertCallBack != null)
                            {
                                insertCallBack(true);
                                insertCallBack = null;
                            }
                            break;
                    }
                    break;
                //开屏回调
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
                        // On no splash, a pending callback goes to TJSDKBase.ShowInsert if an
                        // insert ad is ready, so the caller gets that result; otherwise it is
                        // answered false. Either way the field is cleared.
                        case "onNoAD":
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
