// Stands in for BelviNia.TJSDKBase, the TJ SDK's entry point: an ad, billing, sign-in, share, rating,
// leaderboard, notification and analytics service. Here ads are never ready and billing answers unpaid;
// only a test's own call (SetAdsReadyForTest, SetPaidForTest) changes that. Every call is logged and kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using BelviNia.EvviTec.Ads;
using BelviNia.Rate;
using BelviNia.TJIOS;

namespace BelviNia
{
    public class TJSDKBase
    {
        private static TJSDKBase instance = new TJSDKBase();

        public static TJSDKBase Instance
        {
            get { return instance; }
        }

        // Analysed event names, in order.
        public List<string> Events = new List<string>();
        // Every call: "Method" or "Method(arg, arg)"; callbacks are not listed.
        public List<string> Calls = new List<string>();
        // What GetAdLocState answers; a test may change it.
        public AdLocation.AdLocState adLocState = AdLocation.AdLocState.Open;

        private bool adsReady;
        private bool paid;

        private TJSDKBase()
        {
        }

        // Runner.Boot: a fresh instance (lists empty, ads not ready, unpaid, adLocState Open).
        private static void ResetForBoot()
        {
            instance = new TJSDKBase();
        }

        // Test hook: the rewarded and interstitial ads are ready and answer true.
        public void SetAdsReadyForTest(bool ready)
        {
            adsReady = ready;
        }

        // Test hook: billing answers paid.
        public void SetPaidForTest(bool isPaid)
        {
            paid = isPaid;
        }

        private void Note(string method, params object[] args)
        {
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                parts[i] = args[i] == null ? "null" : args[i].ToString();
            }
            string joined = string.Join(", ", parts);
            Calls.Add(args.Length == 0 ? method : method + "(" + joined + ")");
            Debug.Log("TJSDK " + method + "(" + joined + ")");
        }

        #region Analytics
        public void AnalyzeEvent(string name, Dictionary<string, string> data = null)
        {
            Calls.Add("AnalyzeEvent(" + name + ")");
            Events.Add(name);
            Debug.Log("TJSDK event: " + name);
        }
        #endregion

        #region Ads
        public AdLocation.AdLocState GetAdLocState()
        {
            Note("GetAdLocState");
            return adLocState;
        }

        public bool IsInsertReady()
        {
            Note("IsInsertReady");
            return adsReady;
        }

        public bool IsIncentReady()
        {
            Note("IsIncentReady");
            return adsReady;
        }

        public void ShowInsert(Action<bool> callback = null, string adLoc = null)
        {
            Note("ShowInsert");
            if (callback != null)
            {
                callback(adsReady);
            }
        }

        public void ShowIncent(Action<bool> callback = null, string adLoc = null)
        {
            Note("ShowIncent");
            if (callback != null)
            {
                callback(adsReady);
            }
        }

        public void ShowBanner(Action<bool> callback = null, string adLoc = null)
        {
            Note("ShowBanner");
            if (callback != null)
            {
                callback(false);
            }
        }

        public void CloseBanner()
        {
            Note("CloseBanner");
        }

        public void RemoveAd()
        {
            Note("RemoveAd");
        }

        public void SetAwakeTime(int time)
        {
            Note("SetAwakeTime", time);
        }

        public void ShowAwake()
        {
            Note("ShowAwake");
        }
        #endregion

        #region Billing
        public void PayAndroid(string payCode, string name, string detail, Action<bool> callback)
        {
            Note("PayAndroid", payCode, name, detail);
            if (callback != null)
            {
                callback(paid);
            }
        }

        public void PayIOS(string goodsId, Action<string, bool> callback)
        {
            Note("PayIOS", goodsId);
            if (callback != null)
            {
                callback(goodsId, paid);
            }
        }

        public void RestorePay(Action<string, bool> callback)
        {
            Note("RestorePay");
            if (callback != null)
            {
                callback(null, paid);
            }
        }
        #endregion

        #region Sign-in
        // The result code -1 means "not done".
        public void AuthorizePlatform(Platform platform, Action<string, int, Dictionary<string, string>> callback)
        {
            Note("AuthorizePlatform", platform);
            if (callback != null)
            {
                callback(platform.ToString(), -1, null);
            }
        }

        public void DeleteAuthorizePlatform(Platform platform, Action<string, int, Dictionary<string, string>> callback)
        {
            Note("DeleteAuthorizePlatform", platform);
            if (callback != null)
            {
                callback(platform.ToString(), -1, null);
            }
        }

        public bool IsAuthorized(Platform platform)
        {
            Note("IsAuthorized", platform);
            return false;
        }

        public void AuthenticateGameCenter(Action<bool> callback)
        {
            Note("AuthenticateGameCenter");
            if (callback != null)
            {
                callback(false);
            }
        }
        #endregion

        #region Share
        // The share panel is never shown, so it never closes either.
        public void Share(string text, string imagePath, string title, string url, Action<bool> callback, Action closeCallback)
        {
            Note("Share", text, imagePath, title, url);
            if (callback != null)
            {
                callback(false);
            }
        }

        public void Share(Platform platform, string text, string imagePath, string title, string url, Action<bool> callback)
        {
            Note("Share", platform, text, imagePath, title, url);
            if (callback != null)
            {
                callback(false);
            }
        }
        #endregion

        #region Rating, leaderboard, notifications, app
        public void RateGame(RateApp.Channel channel)
        {
            Note("RateGame", channel);
        }

        public void WaitRateStart()
        {
            Note("WaitRateStart");
        }

        public void ReportScore(string board, long score)
        {
            Note("ReportScore", board, score);
        }

        public void ShowLeaderboard()
        {
            Note("ShowLeaderboard");
        }

        public void AddLocalNotification(int time, string message)
        {
            Note("AddLocalNotification", time, message);
        }

        public void RemoveLocalNotification()
        {
            Note("RemoveLocalNotification");
        }

        public void QuitGame()
        {
            Note("QuitGame");
        }
        #endregion
    }
}
