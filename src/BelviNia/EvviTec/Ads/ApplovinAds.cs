/*
 * Drives the AppLovin Unity plugin's static API for rewarded and interstitial ads. Init sets the
 * SDK key, starts the SDK, names the object that receives its events and preloads one ad of each
 * kind. Events then arrive as strings in OnADCallBack. It answers the stored callbacks when an ad
 * is hidden, and it requests a new load after each hide or failed load. The readiness checks also
 * start a load whenever nothing is ready.
 */
using System;

using BelviNia.TJIOS;


namespace BelviNia.EvviTec.Ads
{
    public class ApplovinAds : AdsBase
    {
        public ApplovinAds()
        {

        }

        public override void Init(params string[] key)
        {
            // Expects at least two keys: the SDK key first, then the listener name passed to
            // SetUnityAdListener.
            TJLog("Applovin Init key" + key[0]);
            AppLovin.SetSdkKey(key[0]);
            AppLovin.InitializeSdk();
            AppLovin.SetUnityAdListener(key[1]);
            LoadIncent();
            LoadInsert();
        }

        public override void ShowIncent(Action<bool> ac = null)
        {
            // Answered true when the rewarded ad is hidden. Nothing in this class answers it with
            // false.
            incentCallBack = ac;
            TJLog("展示激励视频");
            AppLovin.ShowRewardedInterstitial();
        }
        public override void ShowInsertVideo(Action<bool> ac = null)
        {

            // Answered by the interstitial's hidden event in OnADCallBack.
            insertCallBack = ac;
            TJLog("展示插屏视频");
            AppLovin.ShowInterstitial();
        }

        public override void OnADCallBack(string ev)
        {
            TJLog("回调信息: " + ev);

            // Events are matched by substring in this order, and only the first matching branch
            // runs.
            if (ev.Contains("REWARDAPPROVEDINFO"))
            {
                string[] strs = ev.Split('|');
                // The amount comes with a dot for decimals whatever the device's culture; a malformed
                // amount throws.
                double currencyAmount = double.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture);
                string currency = strs[2];
                TJLog("视频开始播放  ");
            }
            else if (ev.Contains("LOADEDREWARDED"))
            {
                TJLog("load reward video success");
            }
            else if (ev.Contains("LOADEDINTER"))
            {
                TJLog("load inter video success");
            }
            else if (ev.Contains("LOADREWARDEDFAILED"))
            {
                // A failed load requests another one at once.
                TJLog("load reward video fail go to load again");
                LoadIncent();
            }
            else if (ev.Contains("LOADINTERFAILED"))
            {
                TJLog("load inter video fail go to load again");
                LoadInsert();
            }
            else if (ev.Contains("HIDDENREWARDED") || ev.Contains("HIDDENINTER"))
            {
                TJLog("视频播放完成，现在取下次视频");
                // Each ad answers its own callback; the interstitial is loaded again too.
                if (ev.Contains("HIDDENINTER"))
                {
                    if (insertCallBack != null)
                    {
                        insertCallBack(true);
                        insertCallBack = null;
                    }
                    LoadInsert();
                }
                else if (incentCallBack != null)
                {
                    incentCallBack(true);
                    incentCallBack = null;
                }
                // Runs after either kind of hide, so closing an interstitial also requests a
                // rewarded load.
                LoadIncent();
            }
        }

        public override void LoadIncent()
        {
            TJLog("获取视频");
            AppLovin.LoadRewardedInterstitial();
        }

        public override void LoadInsert()
        {
            TJLog("获取插频");
            AppLovin.PreloadInterstitial();
        }

        public override bool IsBannerReady()
        {
            return false;
        }
        public override bool IsIncentReady()
        {
            var isReady = AppLovin.IsIncentInterstitialReady();
            if (isReady)
            {
                TJLog("视频加载好啦");
                return isReady;
            }
            else
            {
                TJLog("视频没加载好");
                // A not-ready answer also starts a load, so each poll keeps a load requested. The
                // false is still returned at once.
                LoadIncent();
                return isReady;
            }

        }

        public override bool IsInsertReady()
        {
            var isReady = AppLovin.HasPreloadedInterstitial();

            if (isReady)
            {
                TJLog("插频加载好啦");
                return isReady;
            }
            else
            {
                TJLog("插频没加载好");
                // Same pattern for interstitials: the check itself requests a preload when none is
                // ready.
                LoadInsert();
                return isReady;
            }

        }
    }
}
