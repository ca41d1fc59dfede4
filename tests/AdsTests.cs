/*
 * Tests each ad adapter as the game uses it, with the test acting as the native side. Make creates
 * an adapter from its type name and runs Init. Call invokes a public AdsBase method by name, and
 * the test then feeds OnADCallBack the "Type|event|reason" messages the native side would send.
 * Results are read from three places: the answers list, the recorded AndroidJavaObject calls
 * (trimmed by Java), and TJSDKBase's Events and Calls. The TJAP, ADCallBackManager and AwakeAds
 * tests follow the same pattern one layer below the adapters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia;
using BelviNia.EvviTec.Ads;
using UnityEngine;
using Xunit;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// The ad adapters, TJAP and AwakeAds, with the test doing the SDK's part (as examples/ does).
    /// </summary>
    public class AdsTests : GameTest
    {
        /// <summary>
        /// Receives every bool an adapter passes to a show callback. Asserting it holds exactly one
        /// element shows the callback fired once, and asserting it is empty shows it never fired.
        /// </summary>
        readonly List<bool> answers = new List<bool>();

        public AdsTests()
        {
            Boot();
            // Clearing the recorded Java calls after Boot means Java() indexes and Calls.Count
            // only see calls made by the adapter under test. The gating test depends on this when
            // it expects exactly 0 or 6 calls.
            AndroidJavaObject.Calls.Clear();
            // Event logging depends on the game state: EachBranchLogsItsSdkEvents gets
            // ad_Game_over or game_over only under OnEnd. Playing is the default, and tests that
            // need another state set it themselves.
            PKListener.State = GameState.Playing;
        }

        static AdsBase Make(string adapter, params string[] keys)
        {
            // The adapter is found by its full name in the AdsBase assembly. An unknown name makes
            // GetType return null, and Activator.CreateInstance then throws ArgumentNullException
            // before Init runs.
            AdsBase ad = (AdsBase)Activator.CreateInstance(typeof(AdsBase).Assembly.GetType("BelviNia.EvviTec.Ads." + adapter));
            ad.Init(keys);
            return ad;
        }

        static object Call(AdsBase ad, string method, params object[] args)
        {
            // The overload is chosen from the runtime types of the arguments. A callback must
            // therefore be wrapped as Action<bool> to match, and an empty args array selects a
            // parameterless method such as IsInsertReady. A null argument would fail inside
            // a.GetType().
            return typeof(AdsBase).GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(ad, args);
        }

        static List<string> Java(int from = 0)
        {
            // Only the text after the last '.' of each recorded call is kept, so expectations name
            // just the Java method and its arguments. The from parameter skips calls recorded
            // before a point the test saved.
            return AndroidJavaObject.Calls.Skip(from).Select(c => c.Substring(c.LastIndexOf('.') + 1)).ToList();
        }

        [Theory]
        [InlineData("VivoAds", "app|b|i|s", "Main(),init(app),initBanner(b, 0, 0),initInsert(i),initSplash(s)")]
        [InlineData("GdtAds", "app|b", "Main(),initLoad(),setCallBack(TJSDK, OnADCallBack),init(app),initBanner(app, b, 0, 0)")]
        [InlineData("AliGameAds", "null|b", "Main(),setCallBack(TJSDK, OnADCallBack)")]
        [InlineData("TjapAds", "", "Manager()")]
        [InlineData("JinshanAds", "app", "Main()")]
        public void InitMakesTheJavaCallsAndAMissingFirstKeyStops(string adapter, string keys, string java)
        {
            // Splitting with RemoveEmptyEntries turns "" into no keys at all, as in the TjapAds
            // row. The word "null" becomes a real null key, which lets the AliGameAds row show
            // that a missing first key ends Init right after setCallBack.
            Make(adapter, keys.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(k => k == "null" ? null : k).ToArray());

            Assert.Equal(java, string.Join(",", Java()));
        }

        [Theory]
        [InlineData(AdLocation.AdLocState.UnInit, false)]
        [InlineData(AdLocation.AdLocState.Close, false)]
        [InlineData(AdLocation.AdLocState.UnKnow, true)]
        [InlineData(AdLocation.AdLocState.Open, true)]
        public void TheAdLocationStateGatesGdtAndItInitsLazily(AdLocation.AdLocState state, bool goesOn)
        {
            // The state is set before Make, so the case with Close proves GdtAds makes no Java
            // call at construction time.
            TJSDKBase.Instance.adLocState = state;
            AdsBase ad = Make("GdtAds", "app", "b");
            Call(ad, "ShowBanner", new Action<bool>(answers.Add));
            // When the location state allows it, the first ShowBanner runs the 5 GdtAds init calls
            // (Main, initLoad, setCallBack, init, initBanner) and then showBanner, for 6 calls.
            // Under UnInit or Close it makes none at all.
            Assert.Equal(goesOn ? 6 : 0, AndroidJavaObject.Calls.Count);

            TJSDKBase.Instance.adLocState = AdLocation.AdLocState.Open;
            Call(ad, "ShowBanner", new Action<bool>(answers.Add));

            // Whether the first show was blocked or not, init(app) appears exactly once across
            // both shows. Init happens on the first permitted show and never again.
            Assert.Equal(1, Java().Count(c => c == "init(app)"));
            Assert.Equal("showBanner()", Java().Last());
        }

        [Theory]
        [InlineData("VivoAds", "ShowBanner", "showBanner()", "Banner|onADReceive,Banner|onADExposure,Banner|onADExposure", true, false)]
        [InlineData("OppoAds", "ShowInsert", "showInsert()", "Insert|onNoAD|reason,Insert|onADClosed", false, false)]
        [InlineData("JinshanAds", "ShowIncent", "showIncent()", "Incent|onNoAD|x,Incent|onADComplete,Incent|onADIncomplete", false, false)]
        [InlineData("JinshanAds", "ShowIncent", "showIncent()", "Incent|onADError|x,Incent|onADComplete", false, false)]
        [InlineData("MeizuShenqiAds", "ShowIncent", "showVideo()", "Incent|onADClosed,Incent|onADComplete", false, false)]
        [InlineData("MeizuShenqiAds", "ShowIncent", "showVideo()", "Incent|onADComplete,Incent|onADClosed", true, false)]
        [InlineData("TjapAds", "ShowAwake", "showSplash()", "Splash|onNoAD|x,Splash|onADExposure", false, false)]
        [InlineData("LenovoAds", "ShowIncent", "showIncent()", "Incent|onADComplete,Incent|onADClosed", true, false)]
        [InlineData("GdtAds", "ShowIncent", "showSplash()", "Splash|onADExposure,Splash|onADClosed", true, false)]
        [InlineData("NubiaAds", "ShowIncent", "showSplash()", "Splash|onNoAD", false, false)]
        [InlineData("NubiaAds", "ShowIncent", "showSplash()", "Splash|onNoAD", true, true)]
        public void ShowAsksJavaAndTheAnswerCallsBackOnce(string adapter, string show, string java, string messages, bool answer, bool sdkInsertReady)
        {
            // Four keys are passed so that every adapter gets its app, banner, insert and splash
            // keys, whatever number it actually reads.
            AdsBase ad = Make(adapter, "app", "b", "i", "s");
            TJSDKBase.Instance.SetAdsReadyForTest(sdkInsertReady);
            Call(ad, show, new Action<bool>(answers.Add));
            Assert.Equal(java, Java().Last());

            // Only the first deciding message answers; later ones are dropped. The Vivo row
            // answers true on onADReceive, and its two exposures add nothing. The two MeizuShenqi
            // rows show a reward needs onADComplete before onADClosed. The two Nubia rows show a
            // Splash onNoAD answers with the SDK's insert readiness.
            foreach (string m in messages.Split(','))
                ad.OnADCallBack(m);

            Assert.Equal(new[] { answer }, answers);
        }

        [Theory]
        [InlineData("GdtAds", GameState.Playing, "Insert|onADExposure", "Insert_success")]
        [InlineData("GdtAds", GameState.OnEnd, "Insert|onADExposure", "Insert_success,ad_Game_over")]
        [InlineData("GdtAds", GameState.Playing, "Insert|onADClicked", "")]
        [InlineData("TjapAds", GameState.OnEnd, "Insert|onADClicked", "PTMS_JSCP_DJ,game_over")]
        [InlineData("GdtAds", GameState.Playing, "Banner|onADExposure", "ad_Banner")]
        [InlineData("TjapAds", GameState.Playing, "Splash|onADExposure", "Splash_success,ad_open_show")]
        public void EachBranchLogsItsSdkEvents(string adapter, GameState state, string message, string events)
        {
            AdsBase ad = Make(adapter, "app");
            PKListener.State = state;
            // Events already logged by Boot and Make are skipped, so the assertion joins only the
            // events this one message produced. An empty string means the message logged nothing,
            // as in the GdtAds insert-click row.
            int from = TJSDKBase.Instance.Events.Count;

            ad.OnADCallBack(message);

            Assert.Equal(events, string.Join(",", TJSDKBase.Instance.Events.Skip(from)));
        }

        [Theory]
        [InlineData("VivoAds", "Foo|onADExposure", false)]
        [InlineData("VivoAds", "nopipe", false)]
        [InlineData("GdtAds", "Banner", true)]
        [InlineData("OppoAds", "Insert|onNoAD", true)]
        public void UnknownTypesAreIgnoredAndMissingFieldsThrow(string adapter, string message, bool throws)
        {
            AdsBase ad = Make(adapter, "app", "b");
            Call(ad, "ShowBanner", new Action<bool>(answers.Add));

            // An unknown type, or a message with no '|', is dropped without error. A known type
            // whose event or reason part is missing indexes past the split array and throws
            // IndexOutOfRangeException. Neither path answers the pending banner callback.
            Exception e = Record.Exception(() => ad.OnADCallBack(message));

            Assert.Equal(throws, e is IndexOutOfRangeException);
            Assert.Empty(answers);
        }

        [Theory]
        [InlineData("VivoAds", "IsInsertReady", false, "isInsertReady()")]
        [InlineData("VivoAds", "IsIncentReady", true, null)]
        [InlineData("AliGameAds", "IsBannerReady", true, null)]
        [InlineData("MeizuShenqiAds", "IsIncentReady", false, "isVideoReady()")]
        [InlineData("TjapAds", "IsBannerReady", false, null)]
        public void ReadyAnswersJavaOrTheAdaptersFlags(string adapter, string method, bool ready, string java)
        {
            AdsBase ad = Make(adapter, "app", "b", "i", "s");
            int from = AndroidJavaObject.Calls.Count;

            // Some readiness checks ask Java, such as Vivo insert and MeizuShenqi incent
            // (isVideoReady). Others return the adapter's own answer without any Java call, so
            // Java(from) must then be empty.
            Assert.Equal(ready, (bool)Call(ad, method));
            Assert.Equal(java == null ? new string[0] : new[] { java }, Java(from));
        }

        [Fact]
        public void ApplovinAsksThePluginAndHiddenAnswersTheAdThatWasShown()
        {
            AdsBase ad = Make("ApplovinAds", "sdk", "TJSDK");
            // Init passes the SDK key and listener name to the plugin, then starts loading a
            // rewarded ad and preloading an interstitial, in that order.
            Assert.Equal("SetSdkKey(sdk),InitializeSdk(),SetUnityAdListener(TJSDK),LoadRewardedInterstitial(),PreloadInterstitial()", string.Join(",", AppLovin.Calls));

            Assert.False(ad.IsIncentReady());
            // A false readiness answer triggers another LoadRewardedInterstitial.
            Assert.Equal("LoadRewardedInterstitial()", AppLovin.Calls.Last());
            List<bool> inter = new List<bool>();
            ad.ShowIncent(answers.Add);
            ad.ShowInsertVideo(inter.Add);
            // The rewarded and interstitial callbacks are kept separately: HIDDENINTER answers
            // only the interstitial and HIDDENREWARDED only the reward. Each answers once, so
            // inter still holds a single true at the end.
            ad.OnADCallBack("HIDDENINTER");
            Assert.Equal(new[] { true }, inter);
            Assert.Empty(answers);
            ad.OnADCallBack("HIDDENREWARDED");

            Assert.Equal(new[] { true }, answers);
            Assert.Equal(new[] { true }, inter);
        }

        [Fact]
        public void TjapKeepsOneHandlePerTypeAndRunsItOnce()
        {
            List<string> ran = new List<string>();
            Func<string, ADCallBack> cb = name =>
            {
                ADCallBack c = new ADCallBack();
                // The handler set covers every ADSTATE and every INITSTATE value. Each handler
                // records "name:state", so the ran list shows which registration ran and for which
                // state.
                foreach (object s in Enum.GetValues(typeof(TJAP.ADSTATE)).Cast<object>().Concat(Enum.GetValues(typeof(TJAP.INITSTATE)).Cast<object>()))
                    c.Set(s, () => ran.Add(name + ":" + s));
                return c;
            };
            TJAP tjap = TJAP.Instance;
            tjap.Init("key", cb("init"));
            Assert.Equal("setCallBack(TJAP, OnADCallBack)", Java().Last());
            // The second initSuccess runs nothing: the init handle fires once, and ran contains
            // init:InitSuccess a single time.
            tjap.OnRecieveLog("initSuccess");
            tjap.OnRecieveLog("initSuccess");
            Assert.True(tjap.GetInitState());

            tjap.ShowBanner(cb("banner1"));
            tjap.ShowInsert(cb("insert"));
            // This replaces banner1, because TJAP keeps one handle per ad type and the newest
            // registration wins. Only banner2 appears in ran.
            tjap.ShowBanner(cb("banner2"));
            foreach (string m in new[] { "Banner|onADReceive", "Banner|onADReceive", "Insert|onNoAD|x", "Foo|onADClosed" })
                tjap.gameObject.SendMessage("OnADCallBack", m);

            Assert.Equal(new[] { "init:InitSuccess", "banner2:onADReceive", "insert:onNoAD" }, ran);
            // TJAP.log gains a text line for each handled message, and the insert line ends with
            // the reason x.
            Assert.StartsWith("接收到Banner广告\n无插屏广告,错误:x\n", TJAP.log);
        }

        [Fact]
        public void CallBackManagerRoundTripsChainsAndRunsOnce()
        {
            int ran = 0;
            ADCallBack cb = new ADCallBack();
            // Set returns a key under which the same ADCallBack instance can later be fetched.
            string key = ADCallBackManager.Set(cb);
            Assert.Same(cb, ADCallBackManager.Get(key));
            cb.Add("k", () => ran += 1);
            // Handlers added under one key run in the order they were added: 0 becomes 1 after +=
            // 1, then 10 after *= 10.
            cb.Add("k", () => ran *= 10);

            // Passing true removes the entry, so the later Get returns a different object. Running
            // the same handlers a second time would give 11 and then 110, so the final value of 10
            // proves Run fires only once, both through the manager and directly on cb.
            ADCallBackManager.Get(key, true).Run("k");
            ADCallBackManager.Get(key).Run("k");
            cb.Run("k");

            Assert.Equal(10, ran);
            Assert.NotSame(cb, ADCallBackManager.Get(key));
        }

        [Fact]
        public void AwakeStartsOnceReachesJavaAndShowsOnlyWhenOn()
        {
            AwakeAds awake = new AwakeAds();
            awake.Init("soon");
            awake.Init("30");
            awake.SetTime(10);
            awake.Stop();
            // The two Init calls produce a single Awake(), setCallBack and startAwake sequence.
            // SetTime and Stop each pass straight through to Java.
            Assert.Equal(new[] { "Awake()", "setCallBack(TJSDK, OnAwakeResult)", "startAwake(20)", "setTime(10)", "stopAwake()" }, Java());

            // An "off" result shows no ad. Only "on" calls ShowAwake and logs game_awaken.
            awake.OnAwakeResult("off|5");
            Assert.DoesNotContain("ShowAwake", TJSDKBase.Instance.Calls);
            awake.OnAwakeResult("on|30");

            Assert.Contains("ShowAwake", TJSDKBase.Instance.Calls);
            Assert.Equal("game_awaken", TJSDKBase.Instance.Events.Last());
        }
    }
}
