/*
 * Wraps a Java ad object through Unity's Android bridge, for banner and interstitial ads only.
 * Init creates the object, starts it with the first key and sets up the slots whose keys are
 * given. The Show methods store the caller's Action<bool> and ask Java to show the ad.
 * OnADCallBack parses "Type|State" messages to answer and clear that callback. No event target is
 * registered here, and every method except Init uses jo, so Init must run first.
 */
using System;
using UnityEngine;

using BelviNia.TJIOS;


namespace BelviNia.EvviTec.Ads
{
    public class BaiduAds : AdsBase
    {
        public BaiduAds()
        {
        }

        public override void Init(params string[] key)
        {
            // Each call creates a new Java object, replacing any earlier one held in jo.
            jo = new AndroidJavaObject("com.baidu.ads.Main");
            if(key.Length > 0 && key[0] != null)
            {
                // Without a first key the method logs and returns before any slot is set up.
                jo.Call("init", key[0]);
            }
            else
            {
                TJLog("初始化错误");
                return;
            }
            // key[1] sets up the banner with the current position and width as ints (down or wrap
            // is 0, up or fill is 1), so SetBannerPos must run before Init. key[2] sets up the
            // interstitial, and a null or missing key skips its slot.
            if(key.Length > 1 && key[1] != null)
            {
                jo.Call("initBanner", key[1], (int)bannerPos, (int)bannerWidth);
            }
            if(key.Length > 2 && key[2] != null)
            {
                jo.Call("initInsert", key[2]);
            }
        }

        public override void ShowBanner(Action<bool> ac = null)
        {
            TJLog("展示Banner广告");
            // Replaces any pending banner callback. It is answered true on exposure and false on
            // no fill.
            bannerCallBack = ac;
            jo.Call("showBanner");
        }

        public override void CloseBanner()
        {
            TJLog("关闭Banner广告");
            jo.Call("closeBanner");
        }

        public override void ShowInsert(Action<bool> ac = null)
        {
            TJLog("展示插屏广告");
            // Answered true when the interstitial closes and false on no fill.
            insertCallBack = ac;
            jo.Call("showInsert");
        }

        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            // Asks the Java object on every call rather than caching the answer.
            if(jo.Call<bool>("isBannerReady"))
            {
                TJLog("Banner加载好啦");
                return true;
            }
            TJLog("Banner没加载好");
            return false;
        }

        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            if(jo.Call<bool>("isInsertReady"))
            {
                TJLog("插屏加载好啦");
                return true;
            }
            TJLog("插屏没加载好");
            return false;
        }

        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            // Expects at least "Type|State"; a message without a '|' makes strs[1] throw.
            string[] strs = str.Split('|');
            // States not listed under a type, and types other than banner and interstitial, are
            // ignored without a log.
            switch (strs[0])
            {
                case AdsTypes.banner:
                    switch (strs[1])
                    {
                        case AdsStates.recive:
                            TJLog("接收到Banner广告");
                            break;
                        case AdsStates.noAD:
                            TJLog("无Banner广告");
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
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }
                            break;
                    }
                    break;

                case AdsTypes.insert:
                    switch(strs[1])
                    {
                        case AdsStates.recive:
                            TJLog("已收到插屏广告");
                            break;
                        case AdsStates.noAD:
                            // No-fill messages for the interstitial must carry a third field with
                            // the reason, or strs[2] throws.
                            TJLog("无插屏广告:" + strs[2]);
                            if (insertCallBack != null)
                            {
                                insertCallBack(false);
                                insertCallBack = null;
                            }
                            break;
                        case AdsStates.exposure:
                            TJLog("曝光插屏广告");
                            break;
                        case AdsStates.closed:
                            TJLog("关闭插屏广告");
                            if(insertCallBack != null)
                            {
                                // The field is cleared after each answer, so a later event for the
                                // same ad does not call the caller twice.
                                insertCallBack(true);
                                insertCallBack = null;
                            }
                            break;
                    }
                    break;
            }
        }
    }
}
