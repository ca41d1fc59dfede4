// promo [app-id] [promo-json-file]
// Does the TJ SDK's part for TJMain: Init with the app id (the config, icon and insert lists and their images
// come from the promo server that SNAKEBALLS_HTTP names), then the Java side's OnPromoEvent message (the file's
// JSON, else one "wawaji" promo), and prints what TJMain holds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BelviNia.EvviTec.TJMiniAd;
using Stubs;

internal static class Promo
{
    private const string Wawaji = "[{\"promoName\":\"wawaji\",\"promoImgLinks\":\"http://img.promo.example/wawaji.png\","
        + "\"promoLink\":\"http://promo.example/wawaji.html\",\"promoState\":\"on\",\"showStyle\":\"icon\"}]";

    public static int Run(string[] args)
    {
        string appId = args.Length > 0 ? args[0] : "example";
        string promos = args.Length > 1 ? File.ReadAllText(args[1]) : Wawaji;
        // The engine without the game's start, which would Init TJMain itself.
        Runner.Boot(typeof(Promo).Assembly);
        TJMain main = TJMain.Instance;
        Console.WriteLine("> Init(" + appId + ")");
        main.Init(appId);
        Settle();
        Console.WriteLine("> OnPromoEvent(" + promos + ")");
        main.OnPromoEvent(promos);
        Settle();

        Console.WriteLine("icon list open: " + main.GetAdOpenState(ADTYPE.icon) + ", insert list open: " + main.GetAdOpenState(ADTYPE.insert) + ", event copies: " + main.EventOpenState);
        Console.WriteLine("icons ready: " + (main.isIconReady() ? main.GetIconCount() : 0));
        for (int i = 0; i < main.GetIconCount(); i++, main.FreshIcon())
            Print("  icon", main.GetIconData(), main.GetIconData().iconTexture2D);
        Console.WriteLine("inserts ready: " + (main.isInsertReady() ? main.GetInsertCount() : 0));
        for (int i = 0; i < main.GetInsertCount(); i++, main.FreshInsert())
            Print("  insert", main.GetInsertData(), main.GetInsertData().insertTexture2D_portrait);
        List<object> named;
        try
        {
            named = (List<object>)TJJson.Deserialize(promos);
        }
        catch (Exception e)
        {
            // TJMain has reported the file already; its promos cannot be named.
            Console.WriteLine("promos: the file does not parse (" + e.Message + ")");
            return 0;
        }
        foreach (Dictionary<string, object> p in named)
        {
            TJPromoDataItem item = main.GetPromoData(p["promoName"].ToString());
            Console.WriteLine("promo " + p["promoName"] + ": " + (item == null ? "not ready"
                : "ready, " + item.showStyle + ", " + item.texture2DList.Count + " of " + item.promoImgLinks.Length + " image(s), link " + item.promoLink));
        }
        return 0;
    }

    private static void Print(string what, TJDataItem d, UnityEngine.Texture2D t)
    {
        Console.WriteLine(what + " " + d.id + " \"" + d.title + "\" " + d.urlType + " " + d.clickUrl + " (" + t.width + "x" + t.height + ")");
    }

    // Frames until the log has been quiet for half a second (10 s at most): WWW answers come in real time.
    private static void Settle()
    {
        Stopwatch all = Stopwatch.StartNew();
        Stopwatch quiet = Stopwatch.StartNew();
        int seen = Runner.Log.Count;
        while (quiet.ElapsedMilliseconds < 500 && all.ElapsedMilliseconds < 10000)
        {
            Runner.Frame();
            Thread.Sleep(10);
            if (Runner.Log.Count != seen)
            {
                seen = Runner.Log.Count;
                quiet.Restart();
            }
        }
    }
}
