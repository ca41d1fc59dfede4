// Stands in for AppLovin, the static class of the AppLovin ad plugin (global namespace).
// Each call logs "AppLovin <Method>(args)" and is kept in AppLovin.Calls; no ad is ever ready.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    public static List<string> Calls = new List<string>();

    // Runner.Boot: forget the calls.
    private static void ResetForBoot()
    {
        Calls.Clear();
    }

    private static void Note(string call)
    {
        Calls.Add(call);
        Debug.Log("AppLovin " + call);
    }

    public static void SetSdkKey(string sdkKey)
    {
        Note("SetSdkKey(" + sdkKey + ")");
    }

    public static void InitializeSdk()
    {
        Note("InitializeSdk()");
    }

    public static void SetUnityAdListener(string gameObjectToNotify)
    {
        Note("SetUnityAdListener(" + gameObjectToNotify + ")");
    }

    public static void LoadRewardedInterstitial()
    {
        Note("LoadRewardedInterstitial()");
    }

    public static void PreloadInterstitial()
    {
        Note("PreloadInterstitial()");
    }

    public static void ShowRewardedInterstitial()
    {
        Note("ShowRewardedInterstitial()");
    }

    public static void ShowInterstitial()
    {
        Note("ShowInterstitial()");
    }

    public static bool IsIncentInterstitialReady()
    {
        Note("IsIncentInterstitialReady()");
        return false;
    }

    public static bool HasPreloadedInterstitial()
    {
        Note("HasPreloadedInterstitial()");
        return false;
    }
}
