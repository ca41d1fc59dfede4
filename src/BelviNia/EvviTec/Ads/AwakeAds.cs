using UnityEngine;

using BelviNia.Tools;
using BelviNia.TJIOS;


namespace BelviNia.EvviTec.Ads
{
        /// <summary>
        /// Call 'Init' first, recommand init this is in Awake, don't call more than once.
        /// 调用Init方法,建议在Awake中初始化，不要多处初始化.
        /// stopAwake 主要用在Application.Quit方法之前调用.
        /// 它就像一个定时器，在过了初始化设置时间后会进行一个时间的回传，如果在设置时间内没有退出，就会回传一个false。
        /// </summary>
    public class AwakeAds : TJLogger
    {
        AndroidJavaObject jo;

        /// <summary>
        /// Init,set time for wake.
        /// </summary>
        /// <param name="timeStr">'timeStr' is Minute</param>
        public void Init(string timeStr)
        {
            // Falls back to 20 when timeStr is not an integer. The value is passed on as seconds
            // despite the doc comment saying minutes.
            int timeInSec = 20;
            try
            {
                timeInSec = int.Parse(timeStr);
            }
            catch(System.Exception e)
            {
                TJLog("设置唤醒时间有误：" + e.Message);
            }
            TJLog("唤醒提示初始化，时间：" + timeInSec);
            // startAwake runs only on the first Init; later calls just log and parse, so use
            // SetTime to change the delay.
            if (jo == null)
            {
                jo = new AndroidJavaObject("com.tjutil.Awake");
                jo.Call("setCallBack", "TJSDK", "OnAwakeResult");
                jo.Call("startAwake", timeInSec);
            }
        }

        /// <summary>
        /// Set time, if awake.
        /// </summary>
        /// <param name="time">'time is Minute'</param>
        public void SetTime(int time)
        {
            if (jo != null)
            {
                TJLog("设置唤醒时间：" + time);
                jo.Call("setTime", time);
            }
        }


        /// <summary>
        /// Will stop awake, when you want quit app. This is just awake function.
        /// If you want quit game, you should relove AD AD, and really quit the app
        /// </summary>
        public void Stop()
        {
            if (jo != null)
            {
                TJLog("停止唤醒提示");
                jo.Call("stopAwake");
            }
        }

        /// <summary>
        /// Receive a callback
        /// 接收回调
        /// </summary>
        /// <param name="result"></param>
        public void OnAwakeResult(string result)
        {
            TJLog("唤醒提示回调：" + result);
            // "on" or "off" is expected in the first field and the elapsed seconds in the second;
            // a result without '|' throws on strs[1] after the ad has already been shown.
            string[] strs = result.Split('|');
            switch (strs[0])
            {
                case "on":
                    Debug.Log("可以打开唤醒广告");
                    TJSDKBase.Instance.AnalyzeEvent("game_awaken");
                    TJSDKBase.Instance.ShowAwake();
                    break;
                case "off":
                    Debug.Log("时间不足，不用打开唤醒广告");
                    break;
                default:
                    Debug.Log("未知状态");
                    break;
            }
            
            TJLog("已在后台运行：" + strs[1] + " 秒");
        }
    }
}
