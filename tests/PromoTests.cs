/*
 * Checks the promo SDK layer (TJMain lists, promos and clicks, TJAnalysis posts, the H5 promo
 * panel) and the Function file helpers. Each test starts its own local HTTP server and records
 * every request it receives. Tests register answers by path, start the SDK either alone or with
 * the game, and then step frames with Until until the real-time requests finish. Assertions count
 * recorded requests with Got, and read the Runner log and AndroidJavaObject.Calls. Disposal stops
 * the server and clears its variable before GameTest removes the data folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using BelviNia.EvviTec.TJMiniAd;
using BelviNia.Tools.TJMiniJSON;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// TJMain, TJAnalysis, the H5 promo panel and Function. The promo and analytics servers are a
    /// listener on 127.0.0.1 (SNAKEBALLS_HTTP): it answers the paths given (else 404) and keeps every request
    /// as "METHOD path?query body".
    /// </summary>
    public class PromoTests : GameTest, IDisposable
    {
        readonly HttpListener http = new HttpListener();
        /// <summary>
        /// Keyed by absolute path, so query strings never affect the answer. Test code writes it
        /// and Serve reads it on another thread, hence the locks.
        /// </summary>
        readonly Dictionary<string, byte[]> answers = new Dictionary<string, byte[]>();
        /// <summary>
        /// Serve enqueues from its own thread while tests read, so a concurrent queue is used.
        /// </summary>
        readonly ConcurrentQueue<string> got = new ConcurrentQueue<string>();
        /// <summary>
        /// Body served for every Image path; the tests expect sprites built from it to be 64 wide.
        /// </summary>
        static readonly byte[] Png64x32 = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 64, 0, 0, 0, 32 };

        public PromoTests()
        {
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // A background thread, so a GetContext that is still blocked does not keep the process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("SNAKEBALLS_HTTP", "127.0.0.1:" + port);
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    // Blocks until a request arrives. Once Dispose closes the listener this
                    // throws, and the catch ends the loop.
                    HttpListenerContext c = http.GetContext();
                    // Stored as method, path with query, and body, each separated by one space.
                    // The analytics test splits on this form.
                    got.Enqueue(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
                    byte[] answer;
                    lock (answers)
                        answers.TryGetValue(c.Request.Url.AbsolutePath, out answer);
                    // Unregistered paths get 404 with an empty body, which the SDK logs as a
                    // failure.
                    c.Response.StatusCode = answer == null ? 404 : 200;
                    c.Response.KeepAlive = false;
                    c.Response.OutputStream.Write(answer ?? new byte[0]);
                    c.Response.Close();
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        /// <summary>
        /// Explicitly re-implements IDisposable, so xUnit's Dispose call runs this. It stops the
        /// server before the base class deletes the folder.
        /// </summary>
        void IDisposable.Dispose()
        {
            Environment.SetEnvironmentVariable("SNAKEBALLS_HTTP", null);
            http.Close();
            base.Dispose();
        }

        void Answer(string path, string text)
        {
            lock (answers)
                answers[path] = Encoding.UTF8.GetBytes(text);
        }

        void Image(string path)
        {
            lock (answers)
                answers[path] = Png64x32;
        }

        /// <summary>
        /// A trailing space in the prefix pins the end of the path and query; for a GET it also
        /// means the body was empty.
        /// </summary>
        int Got(string start)
        {
            return got.Count(r => r.StartsWith(start));
        }

        // WWW answers come in real time: frames until done (about 10 s at most).
        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 10000 && !done(); i++)
            {
                Runner.Frame();
                Thread.Sleep(1);
            }
            // Fails the test if the condition is still false after the wait.
            Assert.True(done());
        }

        // The engine alone, without the game's start: TJMain and TJAnalysis as the SDK drives them.
        static TJMain StartAlone()
        {
            Runner.Boot(typeof(PromoTests).Assembly);
            return TJMain.Instance;
        }

        /// <summary>
        /// One list entry as JSON. The "h5" type opens clickUrl and "download" downloads it, as the
        /// first test's Java calls show.
        /// </summary>
        static string Item(int id, string image, string urlType = "h5")
        {
            return "{\"id\":" + id + ",\"title\":\"T" + id + "\",\"enable\":\"on\",\"appTitle\":\"\",\"appDescription\":\"\",\"appCtatext\":\"\",\"clickUrl\":\"http://go.example/" + id
                + "\",\"iconPicUrl\":\"http://img.example/" + image + "\",\"portraitPicUrl\":\"http://img.example/" + image
                + "\",\"landscapePicUrl\":\"\",\"videoUrl\":\"\",\"urlType\":\"" + urlType + "\",\"packages\":\"p" + id + "\"}";
        }

        [Fact]
        public void InitLoadsListsWalksIconsAndReportsShowAndClick()
        {
            // Both lists are on; events are off.
            Answer("/api/promo/config", "{\"icon\":\"on\",\"inters\":\"on\",\"event\":\"off\"}");
            Answer("/api/promo/icon", "[" + Item(1, "a.png") + "," + Item(2, "a.png", "download") + "]");
            Answer("/api/promo/inters", "[" + Item(3, "b.png", "download") + "]");
            Image("/a.png");
            Image("/b.png");
            TJMain main = StartAlone();
            main.Init("APP");
            Until(() => main.isIconReady() && main.isInsertReady());

            // The config request carries app id, os, version and device id.
            Assert.Equal(1, Got("GET /api/promo/config?appid=APP&os=android&version=1.0.2&deviceId=" + SystemInfo.deviceUniqueIdentifier + " "));
            Assert.Equal(3, Runner.Log.Count(l => l.Contains("请求地址:https://") && l.Contains("/api/promo/")));
            // Two icons share a.png, yet it is fetched only once.
            Assert.Equal(1, Got("GET /a.png"));
            Assert.Equal(2, main.GetIconCount());
            Assert.Equal("1", main.GetIconData().id);
            main.ShowIconEvent();
            main.OpenIconUrl();
            // FreshIcon steps to the next icon and wraps: 1, then 2, then back to 1.
            main.FreshIcon();
            Assert.Equal("2", main.GetIconData().id);
            main.OpenIconUrl();
            main.FreshIcon();
            Assert.Equal("1", main.GetIconData().id);
            Assert.Equal(64, main.GetInsertData().insertSprite_portrait.rect.width);
            // The download-type interstitial both downloads and registers its packages value.
            main.OpenInsertUrl();
            Assert.Contains("TJAnalysis:ID:1|T1|展示图标", Runner.Log);
            Assert.Contains("TJAnalysis:ID:2|T2|下载图标文件", Runner.Log);
            Assert.Equal(new[] { "Java com.tjad.Main.openUrl(1, T1, http://go.example/1)", "Java com.tjad.Main.downloadFile(2, T2, http://go.example/2)", "Java com.tjad.Main.downloadFile(3, T3, http://go.example/3)" },
                AndroidJavaObject.Calls.Where(c => c.Contains("openUrl") || c.Contains("downloadFile")));
            Assert.Contains("Java com.tjad.Main.addPackages(3, T3, p3)", AndroidJavaObject.Calls);
            NoErrors();
        }

        [Fact]
        public void ImageCacheEmptiesPast50()
        {
            Answer("/api/promo/config", "{\"icon\":\"on\",\"inters\":\"off\"}");
            Answer("/api/promo/icon", "[" + string.Join(",", Enumerable.Range(0, 51).Select(i => Item(i, i + ".png"))) + "]");
            for (int i = 0; i < 51; i++)
                Image("/" + i + ".png");
            TJMain main = StartAlone();
            main.Init("APP");
            Until(() => main.isIconReady() && main.GetIconCount() == 51);
            main.FreshAdData(ADTYPE.icon);
            // After 51 distinct images, a refresh fetches 0.png a second time, so it was no longer
            // held.
            Until(() => Got("GET /0.png") == 2);
        }

        [Fact]
        public void ARefreshWithFewerIconsOrABadItemKeepsTheRestShowing()
        {
            Answer("/api/promo/config", "{\"icon\":\"on\",\"inters\":\"off\"}");
            Answer("/api/promo/icon", "[" + Item(1, "a.png") + "," + Item(2, "a.png") + "]");
            Image("/a.png");
            TJMain main = StartAlone();
            main.Init("APP");
            Until(() => main.isIconReady() && main.GetIconCount() == 2);
            // Moves to icon 2 before the list shrinks.
            main.FreshIcon();

            // The new list has item 3 with type "apk" and item 4 without packages; both fail to
            // parse (two logged failures). Only item 5 remains, and it becomes the current icon.
            Answer("/api/promo/icon", "[" + Item(3, "a.png", "apk") + "," + Item(4, "a.png").Replace(",\"packages\":\"p4\"", "") + "," + Item(5, "a.png") + "]");
            main.FreshAdData(ADTYPE.icon);
            Until(() => main.isIconReady() && main.GetIconData().id == "5");
            main.ShowIconEvent();
            main.OpenIconUrl();

            Assert.Equal(1, main.GetIconCount());
            Assert.Contains("Java com.tjad.Main.openUrl(5, T5, http://go.example/5)", AndroidJavaObject.Calls);
            Assert.Equal(2, Runner.Log.Count(l => l.StartsWith("TJAnalysis:解析数据失败")));
            NoErrors();
        }

        [Fact]
        public void ConfigSwitchesListsAndEventCopies()
        {
            // Icon and interstitial off, events on.
            Answer("/api/promo/config", "{\"icon\":\"off\",\"inters\":\"off\",\"event\":\"on\"}");
            TJMain main = StartAlone();
            main.Init("APP");
            Until(() => main.EventOpenState);
            Assert.False(main.GetAdOpenState(ADTYPE.icon) || main.GetAdOpenState(ADTYPE.insert));
            // Lists that are switched off are never requested.
            Assert.DoesNotContain(Runner.Log, l => l.Contains("/api/promo/icon") || l.Contains("/api/promo/inters"));
            TJAnalysis.Event("hi");
            // With events on, Event also posts the plain "APP|hi" to the promo event path, besides
            // the JSON posts to the analytics endpoint.
            Until(() => Got("POST /api/promo/event APP|hi") == 1 && Got("POST /receive/rest/event {") > 1);
        }

        [Fact]
        public void BadIconAnswersFallBackToDefaultsOrKeepTheList()
        {
            // With no icon list registered, the request gets 404.
            Answer("/api/promo/config", "{\"icon\":\"on\",\"inters\":\"off\"}");
            Image("/0e32a5d64dae4ce39d7b2e62cabc7fcf.png");
            TJMain main = StartAlone();
            main.Init("APP");
            Until(() => main.isIconReady());
            // The 404 makes it fall back to a default list whose current item has id 17 and whose
            // image is the one registered here.
            Assert.Equal("17", main.GetIconData().id);
            Assert.Contains("TJAnalysis:请求数据失败: 404 Not Found", Runner.Log);

            // A non-JSON answer on refresh logs a parse failure and keeps the current list.
            Answer("/api/promo/icon", "<html>");
            main.FreshAdData(ADTYPE.icon);
            Until(() => Runner.Log.Any(l => l.StartsWith("TJAnalysis:解析数据失败")));
            Assert.Equal("17", main.GetIconData().id);
        }

        [Fact]
        public void PromoEventMakesPromosReadyWhenOnWithAnImage()
        {
            Image("/w1.png");
            Image("/w2.png");
            Image("/off.png");
            TJMain main = StartAlone();
            // Three promos: one on, with two images and an unknown showStyle; one off; one on
            // whose image returns 404.
            main.OnPromoEvent("[{\"promoName\":\"wawaji\",\"promoImgLinks\":\"http://i.example/w1.png;http://i.example/w2.png\",\"promoLink\":\"http://p.example/w\",\"promoState\":\"on\",\"showStyle\":\"nope\"},"
                + "{\"promoName\":\"off\",\"promoImgLinks\":\"http://i.example/off.png\",\"promoLink\":\"\",\"promoState\":\"off\",\"showStyle\":\"icon\"},"
                + "{\"promoName\":\"nopic\",\"promoImgLinks\":\"http://i.example/none.png\",\"promoLink\":\"\",\"promoState\":\"on\",\"showStyle\":\"icon\"}]");
            Until(() => Got("GET /none.png") == 1);
            // Waits for the missing image's request, then gives the other loads a few frames to
            // finish.
            Runner.Frames(5);

            TJPromoDataItem wawaji = main.GetPromoData("wawaji");
            Assert.Equal(2, wawaji.texture2DList.Count);
            Assert.Equal("http://p.example/w", wawaji.promoLink);
            // An unknown showStyle ends up as icon.
            Assert.Equal(SHOWSTYLE.icon, wawaji.showStyle);
            // An off promo, one without a loaded image and an unknown name are all not ready. The
            // unknown name logs a missing-key message.
            Assert.False(main.isPromoReady("off") || main.isPromoReady("nopic") || main.isPromoReady("what"));
            Assert.Null(main.GetPromoData("off"));
            Assert.Contains("不包含Key:what", Runner.Log);
            main.ShowPromoEvent("wawaji");
            main.ClickPromoEvent("wawaji");
            Assert.Contains("TJAnalysis:ID:|wawaji|展示推广图标", Runner.Log);
            Assert.Contains("TJAnalysis:ID:|wawaji|点击推广图标", Runner.Log);
        }

        [Fact]
        public void AnalysisPostsJsonInstallsOnceAndOnlyLogsFailures()
        {
            StartAlone();
            TJAnalysis.SetGameKey("APP");
            TJAnalysis.Install();
            // Install is called twice; Single below proves only one install post went out.
            TJAnalysis.Install();
            TJAnalysis.Startup();
            TJAnalysis.Register();
            TJAnalysis.Loggedin();
            TJAnalysis.Heartbeat();
            TJAnalysis.Event("hi");
            // Six posts, each answered 404 and logged as the bare status line; the wait is for all
            // six.
            Until(() => Runner.Log.Count(l => l == "404 Not Found") == 6);
            foreach (string api in new[] { "install", "startup", "register", "loggedin", "heartbeat", "event" })
            {
                // Split with a limit of 3 keeps the whole body, spaces included, as the third
                // part.
                var data = (Dictionary<string, object>)Json.Deserialize(got.Single(r => r.StartsWith("POST /receive/rest/" + api + " ")).Split(' ', 3)[2]);
                Assert.True(data.ContainsKey("appid"));
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, ((Dictionary<string, object>)data["context"])["deviceid"]);
                if (api == "event")
                    Assert.Equal("APP|hi", data["what"]);
            }
            // Without a loaded config, Event does not post to the promo event path.
            Assert.Equal(0, Got("POST /api/promo/event"));
            NoErrors();

            StartAlone();
            TJAnalysis.Install();
            TJAnalysis.Startup();
            // After a fresh start on the same data folder, Startup is sent again but Install is
            // not.
            Until(() => Got("POST /receive/rest/startup") == 2);
            Assert.Equal(1, Got("POST /receive/rest/install"));
        }

        [Fact]
        public void H5PanelShowsAndOpensTheWawajiPromo()
        {
            Image("/wawaji.png");
            Boot();
            // Hands the promo to the running game's TJMain and waits for the panel controller to
            // receive it.
            Runner.Find("TJMain").GetComponent<TJMain>().OnPromoEvent("[{\"promoName\":\"wawaji\",\"promoImgLinks\":\"http://i.example/wawaji.png\",\"promoLink\":\"http://p.example/wawaji\",\"promoState\":\"on\",\"showStyle\":\"icon\"}]");
            Until(() => TjminiCon.instance.promoOne != null);
            new GameObject("H5Test").AddComponent<H5Test>();
            Runner.Frame();
            SceneManager.LoadScene("Main");
            Runner.Frame();
            // One H5Test before and one after a scene reload. Only one H5Mgr root results, and the
            // show event is logged once.
            new GameObject("H5Test").AddComponent<H5Test>();
            Runner.Frames(2);

            Assert.Single(Runner.Roots(), r => r.GetComponent<H5Mgr>() != null);
            Assert.Equal(64, One<H5Mgr>().transform.Find("Image").GetComponent<Image>().sprite.rect.width);
            Assert.Single(Runner.Log, l => l == "TJAnalysis:ID:|wawaji|展示推广图标");
            // Click opens the promo link and logs the click event.
            H5Mgr.Instance.Click();
            Assert.Equal("http://p.example/wawaji", Application.LastURL);
            Assert.Contains("TJAnalysis:ID:|wawaji|点击推广图标", Runner.Log);
        }

        [Fact]
        public void FileHelpersCreateLoadCopyAndDeleteFiles()
        {
            string dir = Path.Combine(DataDir, "f");
            Directory.CreateDirectory(Path.Combine(dir, "src", "Assets", "Scripts"));
            File.WriteAllText(Path.Combine(dir, "src", "Assets", "Scripts", "Main.cs"), "x");
            Function.CreateFile(dir, "a.txt", "one");
            // CreateFile appends one line per call. LoadFile returns the lines in order, or null
            // for a missing file.
            Function.CreateFile(dir, "a.txt", "two");
            Assert.Equal(new object[] { "one", "two" }, Function.LoadFile(dir, "a.txt").ToArray());
            Assert.Null(Function.LoadFile(dir, "none.txt"));

            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.txt");
            Function.CopyFile(a, b);
            // Each line ends with "\n", the last one included.
            Assert.Equal("one\ntwo\n", File.ReadAllText(b));
            // An existing target makes CopyFile throw instead of overwriting.
            Assert.Throws<IOException>(() => Function.CopyFile(a, b));
            Function.DeleteFile(b);
            Assert.False(File.Exists(b));

            Function.CopyDirectory(Path.Combine(dir, "src"), Path.Combine(dir, "dst"));
            Assert.Equal("x", File.ReadAllText(Path.Combine(dir, "dst", "Assets", "Scripts", "Main.cs")));
            // CopyDirectory copies the whole tree and throws when the target already exists.
            Assert.Throws<IOException>(() => Function.CopyDirectory(Path.Combine(dir, "src"), Path.Combine(dir, "dst")));
        }

        [Fact]
        public void FileHelpersEmptyFoldersRemoveSvnAndUpdateXml()
        {
            string root = Path.Combine(DataDir, "p");
            Directory.CreateDirectory(Path.Combine(root, "Assets", "Scripts", ".svn"));
            Directory.CreateDirectory(Path.Combine(root, ".svn"));
            File.WriteAllText(Path.Combine(root, "Assets", "Scripts", "Main.cs"), "x");
            File.WriteAllText(Path.Combine(root, "Assets", "Scripts", ".svn", "e"), "x");
            // Deletes every .svn folder at any depth and leaves other files alone.
            Function.FindAllSVNFolder(root);
            Assert.Equal(new[] { Path.Combine(root, "Assets", "Scripts", "Main.cs") }, Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories).Where(e => !Directory.Exists(e)));
            Assert.Empty(Directory.GetDirectories(root, ".svn", SearchOption.AllDirectories));

            // DeleteFolder empties the root but keeps it; the second call leaves the folder x.svn
            // in place.
            Function.DeleteFolder(root);
            Assert.Empty(Directory.GetFileSystemEntries(root));
            Directory.CreateDirectory(Path.Combine(root, "x.svn"));
            Function.DeleteFolder(root);
            Assert.True(Directory.Exists(Path.Combine(root, "x.svn")));

            string xml = Path.Combine(root, "AndroidManifest.xml");
            File.WriteAllText(xml, "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\"><meta-data android:name=\"CHANNEL\" android:value=\"a\" /><meta-data android:name=\"OTHER\" android:value=\"b\" /></manifest>");
            // Only the meta-data element whose android:name matches gets its android:value
            // changed; the other keeps "b".
            Function.UpdateXML(xml, "CHANNEL", "huawei");
            XmlDocument doc = new XmlDocument();
            doc.Load(xml);
            Assert.Equal(new[] { "huawei", "b" }, doc.GetElementsByTagName("meta-data").Cast<XmlElement>().Select(e => e.GetAttribute("android:value")));
        }
    }
}
