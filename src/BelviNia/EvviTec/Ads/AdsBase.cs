using System;
using UnityEngine;

using BelviNia.TJIOS;
using BelviNia.Tools;


namespace BelviNia.EvviTec.Ads
{
    /// <summary>
    /// Base for every ad network wrapper. Each virtual method only logs a reminder to override it,
    /// so a network that does not override a call does nothing for it and never invokes the
    /// callback passed in.
    /// </summary>
    public class AdsBase : TJLogger
    {
        /// <summary>
        /// One pending callback per ad type. A new Show call replaces any callback still waiting,
        /// so only the latest caller hears the result.
        /// </summary>
        protected Action<bool> splashCallBack;
        protected Action<bool> bannerCallBack;
        protected Action<bool> insertCallBack;
        protected Action<bool> incentInsertCallBack;
        protected Action<bool> incentCallBack;
        protected Action<bool> videoCallBack;
        protected Action<bool> nativeCallBack;

        /// <summary>
        /// Java bridge object; subclasses that use it create it in Init, so calling any Show or Is
        /// method before Init dereferences null.
        /// </summary>
        protected AndroidJavaObject jo;
        protected string[] mKey;
        protected bool hasInit = false;
        protected bool hasSplash = false;

        protected BannerPos bannerPos = BannerPos.down;
        protected BannerWidth bannerWidth = BannerWidth.wrap;

        public enum BannerPos
        {
            down,
            up
        }

        public enum BannerWidth
        {
            wrap,
            fill
        }


        public class AdsTypes
        {
            /// <summary>
            /// These strings must match the first '|' field the native side sends to OnADCallBack,
            /// so renaming one silently drops its events.
            /// </summary>
            public const string splash = "Splash";
            public const string banner = "Banner";
            public const string insert = "Insert";
            public const string incentInsert = "IncentInsert";
            public const string incent = "Incent";
            public const string video = "Video";
            public const string native = "Native";
            public const string awake = "Awake";

            public const string lockAd = "Lock";
            public const string exit = "Exit";
        }

        public class AdsStates
        {
            /// <summary>
            /// When the SDK receive a new ad, this callback would be invoked
            /// </summary>
            public const string recive = "onADReceive";
            /// <summary>
            /// When no the SDK can't receive a new ad, this callback would be invoked
            /// </summary>
            public const string noAD = "onNoAD";
            /// <summary>
            /// When portal Ad was showing, this callback would be invoked
            /// </summary>
            public const string open = "onADOpened";

            /// <summary>
            /// When portal Ad was exposured, this callback would be invoked
            /// </summary>
            public const string exposure = "onADExposure";
            /// <summary>
            /// When ad is over, this callback would be invoked
            /// </summary>
            public const string complete = "onADComplete";
            /// <summary>
            /// When ad is on uncompleted, this callback would be invoked.This is later than the "onADClosed"
            /// </summary>
            public const string incomplete = "onADIncomplete";
            /// <summary>
            /// When ad Ad was clicked, this callback would be invoked.This is later than the "onADClosed"
            /// </summary>
            public const string clicked = "onADClicked";

            /// <summary>
            /// When portal Ad was closed, this callback would be invoked
            /// </summary>
            public const string closed = "onADClosed";

            /// <summary>
            /// The API Call failed.Error occured.
            /// </summary>
            public const string error = "onADError";
        }

        public virtual void Init(params string[] key)
        {
            TJLog("请重载 Init 方法");
        }

        public virtual void InitSuccess()
        {
            TJLog("请重载 InitSuccess 方法");
        }

        public virtual void InitFail()
        {
            TJLog("请重载 InitFail 方法");
        }

        public virtual void ShowSplash(Action<bool> ac = null)
        {
            TJLog("请重载 ShowSplash 方法");
        }

        public virtual void ShowBanner(Action<bool> ac = null)
        {
            TJLog("请重载 ShowBanner 方法");
        }

        public virtual void SetBannerPos(BannerPos pos)
        {
            bannerPos = pos;
        }

        public virtual void SetBannerPos(BannerPos pos, BannerWidth width)
        {
            bannerPos = pos;
            bannerWidth = width;
        }

        public virtual void CloseBanner()
        {
            TJLog("请重载 CloseBanner 方法");
        }

        public virtual void ShowNative(Action<bool> ac = null)
        {
            TJLog("请重载 ShowNative 方法");
        }

        public virtual void CloseNative()
        {
            TJLog("请重载 CloseNative 方法");
        }

        public virtual void ShowInsert(Action<bool> ac = null)
        {
            TJLog("请重载 ShowInsert 方法");
        }

        public virtual void ShowIncentInsert(Action<bool> ac = null)
        {
            TJLog("请重载 ShowIncentInsert 方法");
        }

        public virtual void ShowIncent(Action<bool> ac = null)
        {
            TJLog("请重载 ShowIncentVideo 方法");
        }

        public virtual void ShowInsertVideo(Action<bool> ac = null)
        {
            TJLog("请重载 ShowInsertVideo 方法");
        }

        public virtual void ShowAwake(Action<bool> ac = null)
        {
            TJLog("请重载 ShowAwake 方法");
        }

        public virtual void LoadInsert()
        {
            TJLog("请重载 LoadInsert 方法");
        }

        public virtual void LoadIncentInsert()
        {
            TJLog("请重载 LoadIncentInsert 方法");
        }

        public virtual void LoadIncent()
        {
            TJLog("请重载 LoadIncentVideo 方法");
        }

        public virtual bool IsBannerReady()
        {
            TJLog("请重载 IsBannerReady 方法");
            return false;
        }

        public virtual bool IsInsertReady()
        {
            TJLog("请重载 IsInsertReady 方法");
            return false;
        }

        public virtual bool IsIncentInsertReady()
        {
            TJLog("请重载 IsIncentInsertReady 方法");
            return false;
        }

        public virtual bool IsIncentReady()
        {
            TJLog("请重载 IsIncentReady 方法");
            return false;
        }

        /// <summary>
        /// Unlike the other readiness checks, which default to false, splash counts as ready once
        /// hasInit is set.
        /// </summary>
        public virtual bool IsSplashReady()
        {
            TJLog("请重载 IsSplashReady 方法");
            return hasInit;
        }

        /// <summary>
        /// Receives "Type|State[|detail]" strings from the native side; the switch values must
        /// match AdsTypes and AdsStates exactly.
        /// </summary>
        public virtual void OnADCallBack(string ev)
        {
            TJLog("请重载 OnADCallBack 方法");
        }

        public virtual void RemoveAd()
        {
            TJLog("请重载 RemoveAd 方法");
        }
    }
}
