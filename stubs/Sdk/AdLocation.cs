// Stands in for BelviNia.EvviTec.Ads.AdLocation of the TJ SDK: the state of the ad-location switch
// (whether ads may be shown where the player is), as TJSDKBase.GetAdLocState() answers it.
namespace BelviNia.EvviTec.Ads
{
    public static class AdLocation
    {
        public enum AdLocState
        {
            UnInit,
            UnKnow,
            Open,
            Close
        }
    }
}
