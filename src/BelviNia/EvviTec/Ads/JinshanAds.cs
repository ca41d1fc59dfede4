/*
 * Plays a rewarded video through an Android Java object. Init creates it and sends both keys,
 * ShowIncent stores the caller's Action<bool> and starts playback, and OnADCallBack answers that
 * callback once from the Incent events Java reports.
 */
using System;
using UnityEngine;
using LitJson;

using BelviNia.TJIOS;
using BelviNia;

namespace BelviNia.EvviTec.Ads
{
    /*******************************
	 * 金山
	 * JinshanAds
	 * ****************************/
    public class JinshanAds : AdsBase
    {

        public JinshanAds() : base() { }

        /// <summary>
        /// Both key[0] and key[1] must be present and non-null; otherwise the Java object is
        /// created but its init is never called.
        /// </summary>
        public override void Init(params string[] key)
        {
            jo = new AndroidJavaObject("com.jinshan.Main");

            if(key.Length>1&&key[0]!=null&&key[1]!=null)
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

        /// <summary>
        /// Asks the Java object directly, with no state check and no local flag.
        /// </summary>
        public override bool IsIncentReady()
        {
            bool ret = jo.Call<bool>("isReady");
            TJLog(ret ? "激励视频已加载" : "激励视频没加载好");
            return ret;
        }

        /// <summary>
        /// Only the Incent kind is handled, and messages of other kinds are logged and dropped.
        /// Every Incent message needs at least two fields, and the onNoAD and onADError events also
        /// read a third.
        /// </summary>
        public override void OnADCallBack(string str)
        {
            TJLog("广告回调: " + str);
            string[] vals = str.Split('|');
            switch (vals[0])
            {
                case "Incent":

                    switch (vals[1])
                    {
                        // Closing gives no result. The result comes from the complete,
                        // incomplete, no-ad or load-error event.
                        case "onADClosed":
                            TJLog("关闭激励视频广告");
                            break;

                        case "onADComplete":
                            TJLog("完成激励视频广告");
                            // The caller is answered once here. A later close finds the field null
                            // and only logs.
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
                        // No-ad and load-error events answer the pending caller with false.
                        case "onNoAD":
                            TJLog("无激励视频广告：" + vals[2]);
                            if (incentCallBack != null)
                            {
                                incentCallBack(false);
                                incentCallBack = null;
                            }
                            break;

                        case "onADError":
                            TJLog("激励视频广告加载错误：" + vals[2]);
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
