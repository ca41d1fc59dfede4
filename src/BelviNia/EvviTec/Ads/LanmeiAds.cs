/*
 * Plays a rewarded video through an Android Java object. Init creates it and sends both keys,
 * ShowIncent stores a callback and starts the video, and OnADCallBack answers that callback from
 * the Incent events.
 */
using System;
using UnityEngine;
using LitJson;

using BelviNia.TJIOS;
using BelviNia;

namespace BelviNia.EvviTec.Ads
{
    /*******************************
	 * 蓝莓
	 * Lanmei
	 * ****************************/
    public class LanmeiAds : AdsBase
    {
        public LanmeiAds() : base() { }

        public override void Init(params string[] key)
        {
            jo = new AndroidJavaObject("com.lanmei.Main");

            // Needs key[0] and key[1] both non-null; otherwise no init call reaches Java.
            if (key.Length > 1 && key[0] != null && key[1] != null)
            {
                jo.Call("init", key[0], key[1]);
            }
        }

        public override void ShowIncent(Action<bool> ac)
        {
            TJLog("展示激励视频");

            incentCallBack = ac;
            jo.Call("showIncent");
        }

        public override bool IsIncentReady()
        {
            bool ret = jo.Call<bool>("isReady");
            TJLog(ret ? "激励视频已加载" : "激励视频没加载好");
            return ret;
        }

        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            string[] vals = str.Split('|');
            switch (vals[0])
            {
                case "Incent":

                    // Only completion answers true and incompletion false. Close just logs, and
                    // any other event name goes to default and leaves the callback pending.
                    switch (vals[1])
                    {
                        case "onADClosed":
                            TJLog("关闭激励视频广告");
                            break;

                        case "onADComplete":
                            TJLog("完成激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(true);
                                incentCallBack = null;
                            }
                            break;
                        case "onADIncomplete":
                            TJLog("未完成激励视频广告");
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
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
