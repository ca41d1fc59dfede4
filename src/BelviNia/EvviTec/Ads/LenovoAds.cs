/*
 * Wraps an Android Java object for banner, insert and rewarded video ads. Init creates and
 * registers the object once, then sets up each unit from its key slot. The Show methods store an
 * Action<bool> and call Java, and OnADCallBack answers those callbacks from pipe-separated events.
 * For the rewarded video, the result is gathered over two events: onADComplete sets isSuccess, and
 * onADClosed reports it and resets it.
 */
using System;
using UnityEngine;
using LitJson;

using BelviNia.TJIOS;
using BelviNia;

namespace BelviNia.EvviTec.Ads
{
    /*******************************
	 * 联想
	 * LenovoAds
	 * ****************************/
    public class LenovoAds : AdsBase
    {

        public LenovoAds() : base() { }

        /// <summary>
        /// Records whether the current rewarded video reached its complete event; it is read and
        /// reset only on close.
        /// </summary>
        bool isSuccess;

        public override void Init(params string[] key)
        {
            // Creation, callback registration and the Java init happen once. Later Init calls
            // reuse jo and only repeat the unit setups.
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.lenovo.Main");
                jo.Call("setCallBack", "TJSDK", "OnADCallBack");
                jo.Call("init");
            }

            // Slot values are passed as they are, null included, whenever the array is long
            // enough: key[0] for the banner, key[1] for the insert and key[2] for the rewarded
            // video.
            if (key.Length > 0)
            {
                jo.Call("initBanner", key[0], (int)bannerPos, (int)bannerWidth);
            }

            if (key.Length > 1)
            {
                jo.Call("initInsert", key[1]);
            }

            if (key.Length > 2)
            {
                jo.Call("initIncent", key[2]);
            }
        }

        public override void ShowBanner(Action<bool> ac)
        {
            TJLog("展示 Banner 广告");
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
        /// The result arrives on close, not on completion, so the caller waits until the video is
        /// dismissed.
        /// </summary>
        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示开屏广告");
            incentCallBack = ac;
            jo.Call("showIncent");
        }

 

        /// <summary>
        /// Never asks the Java side and always reports ready.
        /// </summary>
        public override bool IsBannerReady()
        {
            TJLog("检测Banner状态");
            bool hasReady = true;
            TJLog(hasReady ? "Banner加载好啦" : "Banner没加载好");
            return hasReady;
        }

        public override bool IsInsertReady()
        {
            TJLog("检测插频状态");
            bool hasReady = jo.Call<bool>("isInsertReady");
            TJLog(hasReady ? "插屏加载好啦" : "插屏没加载好");
            return hasReady;
        }

        public override bool IsIncentReady()
        {
            bool hasReady = jo.Call<bool>("isIncentReady");
            TJLog(hasReady ? "激励视频加载好啦" : "激励视频没加载好");
            return hasReady;
        }


        /// <summary>
        /// Example for the Incent kind: "Incent|onADComplete" followed by "Incent|onADClosed"
        /// answers true, while a close with no complete before it answers false. Unknown kinds are
        /// ignored.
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
                case "Incent":
                    switch (vals[1])
                    {
                        case "onADReceive":
                            TJLog("收到激励视频");
                            break;
                        case "onNoAD":
                            TJLog("无激励视频");
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
                            break;
                        case "onADComplete":
                            TJLog("激励视频完成");
                            // Nothing is answered here; the value waits for the close event.
                            isSuccess = true;
                            break;
                        case "onADClicked":
                            TJLog("点击激励视频");
                            break;
                        case "onADClosed":
                            TJLog("关闭激励视频");
                            if (incentCallBack != null)
                            {
                                incentCallBack(isSuccess);
                                incentCallBack = null;
                            }
                            // Reset even when no callback is pending, so the next video starts
                            // from false.
                            isSuccess = false;
                            break;
                        default:
                            TJLog("其它激励视频回调：" + vals[1]);
                            break;
                    }
                    break;

            }
        }
    }
}
