// The example does the TJ SDK's part for the game's SDK plug-ins, which the SDK stand-in does not load.
// dotnet run --project examples -- ads <Adapter> [key...] [-- step...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BelviNia;
using BelviNia.EvviTec.Ads;
using UnityEngine;

internal static class Program
{
    private static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        switch (args.Length > 0 ? args[0] : "")
        {
            case "ads": return Ads(args.Skip(1).ToArray());
            case "promo": return Promo.Run(args.Skip(1).ToArray());
            case "files": return Files.Run(args.Skip(1).ToArray());
            default:
                Console.WriteLine("usage: ads <Adapter> [key...] [-- step...]");
                return 1;
        }
    }

    // ads <Adapter> [key...] [-- step...]
    // Creates the adapter (AdsBase's, TJAP or AwakeAds) and calls Init with the keys ("null" is a null key).
    // Each step, in order: "Method" or "Method:arg" calls that public method of the adapter (Show*, Is*Ready,
    // Close*, RemoveAd, InitSuccess, SetTime:30, Stop, OnRecieveLog:initSuccess, ...); "loc=<AdLocState>"
    // sets what the SDK answers for the ad location (also before the keys); "state=<GameState>" sets the
    // game's screen state (PKListener.State); anything else is the Java side's message, delivered to
    // OnADCallBack (OnAwakeResult for AwakeAds; for TJAP, UnitySendMessage to its GameObject).
    private static int Ads(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: ads <Adapter> [key...] [-- step...]");
            return 1;
        }
        Type type = typeof(AdsBase).Assembly.GetType("BelviNia.EvviTec.Ads." + args[0]);
        if (type == null)
        {
            Console.WriteLine("no adapter " + args[0]);
            return 1;
        }
        object ad = type == typeof(TJAP) ? TJAP.Instance : Activator.CreateInstance(type);
        List<string> keys = new List<string>();
        int i = 1;
        for (; i < args.Length && args[i] != "--"; i++)
        {
            if (!Setting(args[i]))
                keys.Add(args[i] == "null" ? null : args[i]);
        }
        Console.WriteLine("> Init(" + string.Join(", ", keys.Select(k => k ?? "null")) + ")");
        string key0 = keys.Count > 0 ? keys[0] : null;
        Try(() =>
        {
            if (ad is TJAP)
                ((TJAP)ad).Init(key0, Answer("Init", typeof(TJAP.INITSTATE)));
            else if (ad is AwakeAds)
                ((AwakeAds)ad).Init(key0);
            else
                ((AdsBase)ad).Init(keys.ToArray());
            return null;
        });
        for (i++; i < args.Length; i++)
        {
            string step = args[i];
            Console.WriteLine("> " + step);
            if (Setting(step))
                continue;
            string name = step.Split(':')[0];
            MethodInfo m = step.Contains('|') ? null : type.GetMethods().FirstOrDefault(x => x.Name == name && x.DeclaringType != typeof(object));
            if (m != null)
            {
                string arg = step.Length > name.Length ? step.Substring(name.Length + 1) : null;
                Try(() => m.Invoke(ad, m.GetParameters().Select(p => Argument(p, name, arg)).ToArray()));
            }
            else if (ad is TJAP)
                ((TJAP)ad).gameObject.SendMessage("OnADCallBack", step);
            else if (ad is AwakeAds)
                Try(() => { ((AwakeAds)ad).OnAwakeResult(step); return null; });
            else
                Try(() => { ((AdsBase)ad).OnADCallBack(step); return null; });
        }
        Console.WriteLine("Java calls kept: " + AndroidJavaObject.Calls.Count);
        AndroidJavaObject.Calls.ForEach(c => Console.WriteLine("  " + c));
        if (AppLovin.Calls.Count > 0)
        {
            Console.WriteLine("AppLovin calls kept: " + AppLovin.Calls.Count);
            AppLovin.Calls.ForEach(c => Console.WriteLine("  " + c));
        }
        Console.WriteLine("SDK events: " + string.Join(", ", TJSDKBase.Instance.Events));
        Console.WriteLine("SDK calls: " + string.Join(", ", TJSDKBase.Instance.Calls.Where(c => c != "GetAdLocState" && !c.StartsWith("AnalyzeEvent"))));
        if (ad is TJAP)
            Console.WriteLine("TJAP.log (newest first):\n" + TJAP.log);
        return 0;
    }

    private static bool Setting(string arg)
    {
        if (arg.StartsWith("loc="))
            TJSDKBase.Instance.adLocState = (AdLocation.AdLocState)Enum.Parse(typeof(AdLocation.AdLocState), arg.Substring(4));
        else if (arg.StartsWith("state="))
            PKListener.State = (GameState)Enum.Parse(typeof(GameState), arg.Substring(6));
        else
            return false;
        return true;
    }

    // A callback that prints what it is answered; a number or text as typed; an optional one left as is.
    private static object Argument(ParameterInfo p, string method, string arg)
    {
        if (p.ParameterType == typeof(Action<bool>))
            return new Action<bool>(ok => Console.WriteLine("callback " + method + ": " + ok));
        if (p.ParameterType == typeof(ADCallBack))
            return Answer(method, typeof(TJAP.ADSTATE));
        if (arg == null)
            return p.HasDefaultValue ? p.DefaultValue : null;
        if (p.ParameterType.IsEnum)
            return Enum.Parse(p.ParameterType, arg);
        return Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture);
    }

    // TJAP's callback set: one action per state of that enum, each printing the state it is run for.
    private static ADCallBack Answer(string method, Type states)
    {
        ADCallBack cb = new ADCallBack();
        foreach (object state in Enum.GetValues(states))
            cb.Set(state, () => Console.WriteLine("callback " + method + ": " + state));
        return cb;
    }

    private static void Try(Func<object> call)
    {
        try
        {
            object ret = call();
            if (ret != null)
                Console.WriteLine("=> " + ret);
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.WriteLine("=> threw " + e.GetType().Name + ": " + e.Message);
        }
    }
}
