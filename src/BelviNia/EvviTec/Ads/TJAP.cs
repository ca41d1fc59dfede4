/*
 * Exposes a Java ad manager to the game as a scene-persistent singleton component. The Instance
 * getter creates the component and the Java object on first use. Init starts the manager with the
 * app key and registers this object's name and "OnADCallBack" as the receiver for events.
 * Callbacks are stored through ADCallBackManager.Set, whose returned key is kept per ad type.
 * Incoming event strings are parsed into ADTYPE and ADSTATE and forwarded to the stored callback,
 * while OnRecieveLog watches log text for init success or failure. Both receivers prepend a line
 * to the static log string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
    public class TJAP : MonoBehaviour
    {
        public enum INITSTATE
        {
            InitSuccess,
            InitFail
        }

        public enum ADSTATE
        {
            onADReceive,
            onADExposure,
            onADClicked,
            onADClosed,
            onNoAD,
            onADOpened,
            onADComplete,
            onADIncomplete,
            onADError
        }

        public enum ADTYPE
        {
            Banner,
            Insert,
            Incent,
            Native,
            Splash,
            Awake
        }

        /// <summary>
        /// Created in the Instance getter. Every call in this class goes through CallStatic on it.
        /// </summary>
        private AndroidJavaObject jo;
        /// <summary>
        /// Holds one ADCallBackManager key per ad type. Each show replaces that key, so only the
        /// latest callback for a type gets events.
        /// </summary>
        private Dictionary<ADTYPE, string> adCallBackHash = new Dictionary<ADTYPE, string>();
        /// <summary>
        /// Set to true only by OnRecieveLog on an "initSuccess" message, and never reset.
        /// </summary>
        private bool hasInitComplete;
        /// <summary>
        /// Stays null until Init runs. It is the key OnRecieveLog uses to reach the init callback.
        /// </summary>
        private string initCallBackHash;

        /// <summary>
        /// Newest text first: each received message is put in front of the existing contents.
        /// </summary>
        public static string log;

        #region singleton

        private static TJAP instance;

        /// <summary>
        /// On first use, creates a GameObject named after the class, adds this component to it and
        /// marks it to survive scene loads. Init later registers that object's name as the event
        /// receiver.
        /// </summary>
        public static TJAP Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(typeof(TJAP).Name);
                    instance = go.AddComponent<TJAP>();
                    DontDestroyOnLoad(go);
                    instance.jo = new AndroidJavaObject("com.tjap.Manager");
                }

                return instance;
            }
        }

        #endregion

        #region method

        //game must call when start
        public void Init (string appKey, ADCallBack cb = null)
        {
            // Start must come before setCallBack here. A null cb is replaced with an empty
            // ADCallBack so OnRecieveLog always has something to Run.
            jo.CallStatic("start", appKey);
            jo.CallStatic("setCallBack", gameObject.name, "OnADCallBack");

            if (cb == null)
            {
                cb = new ADCallBack();
            }

            initCallBackHash = ADCallBackManager.Set(cb);
        }

        /// <summary>
        ///     Gets the init state.you can determine by wait for the value changes
        /// </summary>
        /// <returns> <c>true</c>, if init state was gotten, <c>false</c> otherwise.</returns>
        public bool GetInitState()
        {
            // Becomes true only after OnRecieveLog sees "initSuccess", so a caller can poll this
            // instead of passing an init callback.
            return hasInitComplete;
        }

        /// <summary>
        ///     Show banner ad.
        /// </summary>
        public void ShowBanner(ADCallBack cb = null)
        {
            CheckCallBack(ADTYPE.Banner, cb);
            jo.CallStatic("showBanner");
        }

        /// <summary>
        ///     Close the banner
        /// </summary>
        public void CloseBanner()
        {
            jo.CallStatic("closeBanner");
        }

        /// <summary>
        ///     Sets the banner up.Banner, the next frame you can see the banner up
        /// </summary>
        public void SetBannerUp()
        {
            // Always sends true; this class has no call that passes false.
            jo.CallStatic("setBannerUp", true);
        }

        /// <summary>
        ///     OpenBannerCloseButton the banner close button
        /// </summary>
        public void OpenBannerCloseButton()
        {
            jo.CallStatic("setBannerClose", true);
        }

        /// <summary>
        ///     Show splash ad.
        /// </summary>
        public void ShowSplash(ADCallBack cb = null)
        {
            CheckCallBack(ADTYPE.Splash, cb);
            jo.CallStatic("showSplash");
        }

        /// <summary>
        ///     Is the insert ready to display
        /// </summary>
        /// <returns> <c>true</c>, if insert ready was ised, <c>false</c> otherwise.</returns>
        public bool IsInsertReady()
        {
            return jo.CallStatic<bool>("isInsertReady");
        }

        /// <summary>
        ///     Show insert ad.
        /// </summary>
        public void ShowInsert(ADCallBack cb = null)
        {
            CheckCallBack(ADTYPE.Insert, cb);
            jo.CallStatic("showInsert");
        }

        /// <summary>
        ///     Is the IncentVideo ready to display
        /// </summary>
        /// <returns> <c>true</c>, if IncentVideo ready was ised, <c>false</c> otherwise.</returns>
        public bool isIncentVideoReady()
        {
            return jo.CallStatic<bool>("isIncentReady");
        }

        /// <summary>
        ///     Show IncentVideo ad.
        /// </summary>
        public void ShowIncentVideo(ADCallBack cb = null)
        {
            CheckCallBack(ADTYPE.Incent, cb);
            jo.CallStatic("showIncent");
        }

        /// <summary>
        ///     Quits the game.you can make sure if you wanna quit the game.
        /// </summary>
        public void QuitGame()
        {
            jo.CallStatic("quitGame");
        }

        #endregion

        #region adcallback

        /// <summary>
        /// A null cb becomes an empty ADCallBack. The "null" placeholder is overwritten on the next
        /// line, so the stored value is always a key returned by Set, replacing any earlier key for
        /// that type.
        /// </summary>
        private void CheckCallBack (ADTYPE adType, ADCallBack cb)
        {
            if (cb == null)
            {
                cb = new ADCallBack();
            }

            if (!adCallBackHash.ContainsKey(adType))
            {
                adCallBackHash.Add(adType, "null");
            }

            adCallBackHash[adType] = ADCallBackManager.Set(cb);
        }

        #endregion

        #region ReceiveFun

        //java to unity
        public void OnRecieveLog(string logStr)
        {
            // Matches by substring. "initSuccess" is tested first, so a message containing both
            // words counts as success. A failure runs the callback with InitFail but leaves
            // hasInitComplete unchanged.
            if (logStr.Contains("initSuccess"))
            {
                hasInitComplete = true;
                ADCallBackManager.Get(initCallBackHash).Run(INITSTATE.InitSuccess);
            }
            else if (logStr.Contains("initFail"))
            {
                ADCallBackManager.Get(initCallBackHash).Run(INITSTATE.InitFail);
            }

            Debug.Log("TJAP OnRecieveLog: " + logStr);
            log = logStr + "\n" + log;
        }

        //java to unity
        private void OnADCallBack(string result)
        {
            var logStr = string.Empty;
            var aryRes = result.Split('|');
            ADTYPE adType = ADTYPE.Banner;
            ADSTATE adState = ADSTATE.onADReceive;
            // Any exception inside the try is swallowed, including one thrown by the callback
            // itself. For example, "Insert|unknown" sets adType to Insert, fails on the state and
            // skips the callback; logging then proceeds with the default onADReceive.
            try
            {
                adType = (ADTYPE) Enum.Parse(typeof(ADTYPE), aryRes[0]);
                adState = (ADSTATE) Enum.Parse(typeof(ADSTATE), aryRes[1]);
                // Events for a type that was never shown have no stored key and reach no callback,
                // but are still logged below.
                if (adCallBackHash.ContainsKey(adType))
                {
                    ADCallBackManager.Get(adCallBackHash[adType]).Run(adState);
                }
            }
            catch (Exception)
            {
            }


            // This switch only builds log text. States a type does not list leave logStr empty,
            // and the empty line is still logged and prepended.
            switch (adType)
            {
                case ADTYPE.Banner:
                    switch (adState)
                    {
                        case ADSTATE.onADReceive:
                            logStr = "接收到Banner广告";
                            break;
                        case ADSTATE.onADExposure:
                            logStr = "曝光Banner广告";
                            break;
                        case ADSTATE.onADClicked:
                            logStr = "点击Banner广告";
                            break;
                        case ADSTATE.onADClosed:
                            logStr = "关闭Banner广告";
                            break;
                        case ADSTATE.onNoAD:
                            // aryRes[2] is read outside the try block, so an onNoAD message needs
                            // a third part. Without it this line throws after the callback has
                            // already run, and nothing is logged.
                            logStr = "无Banner广告,错误:" + aryRes[2];
                            break;
                    }

                    break;
                case ADTYPE.Insert:
                    switch (adState)
                    {
                        case ADSTATE.onADReceive:
                            logStr = "接收到插屏广告";
                            break;
                        case ADSTATE.onADOpened:
                            logStr = "打开插屏广告";
                            break;
                        case ADSTATE.onADExposure:
                            logStr = "曝光插屏广告";
                            break;
                        case ADSTATE.onADClicked:
                            logStr = "点击插屏广告";
                            break;
                        case ADSTATE.onADClosed:
                            logStr = "关闭插屏广告";
                            break;
                        case ADSTATE.onNoAD:
                            logStr = "无插屏广告,错误:" + aryRes[2];
                            break;
                    }

                    break;
                case ADTYPE.Incent:
                    switch (adState)
                    {
                        case ADSTATE.onADComplete:
                            logStr = "完成激励视频";
                            break;
                        case ADSTATE.onADIncomplete:
                            logStr = "未完成激励视频";
                            break;
                        case ADSTATE.onADClosed:
                            logStr = "关闭激励视频";
                            break;
                        case ADSTATE.onADClicked:
                            logStr = "点击激励视频";
                            break;
                        case ADSTATE.onNoAD:
                            logStr = "无激励视频,错误:" + aryRes[2];
                            break;
                    }

                    break;
                case ADTYPE.Native:
                    switch (adState)
                    {
                        case ADSTATE.onADReceive:
                            logStr = "接收到原生广告";
                            break;
                        case ADSTATE.onADOpened:
                            logStr = "打开原生广告";
                            break;
                        case ADSTATE.onADExposure:
                            logStr = "曝光原生广告";
                            break;
                        case ADSTATE.onADClicked:
                            logStr = "点击原生广告";
                            break;
                        case ADSTATE.onADClosed:
                            logStr = "关闭原生广告";
                            break;
                        case ADSTATE.onNoAD:
                            logStr = "无原生广告,错误:" + aryRes[2];
                            break;
                        case ADSTATE.onADError:
                            // Like onNoAD, onADError reads the detail part and needs a third
                            // segment in the message.
                            logStr = "原生广告错误,错误:" + aryRes[2];
                            break;
                    }

                    break;
                case ADTYPE.Splash:
                    switch (adState)
                    {
                        case ADSTATE.onADExposure:
                            logStr = "曝光开屏广告";
                            break;
                        case ADSTATE.onADClicked:
                            logStr = "点击开屏广告";
                            break;
                        case ADSTATE.onADClosed:
                            logStr = "关闭开屏广告";
                            break;
                        case ADSTATE.onNoAD:
                            logStr = "无开屏广告,错误:" + aryRes[2];
                            break;
                    }

                    break;
                // The Awake type has no Show method in this class, so its events can only be
                // logged.
                case ADTYPE.Awake:
                    switch (adState)
                    {
                        case ADSTATE.onADExposure:
                            logStr = "曝光唤醒广告";
                            break;
                        case ADSTATE.onADClicked:
                            logStr = "点击唤醒广告";
                            break;
                        case ADSTATE.onADClosed:
                            logStr = "关闭唤醒广告";
                            break;
                        case ADSTATE.onNoAD:
                            logStr = "无唤醒广告,错误:" + aryRes[2];
                            break;
                    }

                    break;
            }

            Debug.Log("广告回调信息： " + logStr);
            // Puts the newest entry in front, the same way OnRecieveLog does.
            log = logStr + "\n" + log;
        }

        #endregion
    }
}
