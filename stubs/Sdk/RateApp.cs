// Stands in for BelviNia.Rate.RateApp of the TJ SDK: the store channels TJSDKBase.RateGame rates the game on.
namespace BelviNia.Rate
{
    public static class RateApp
    {
        public enum Channel
        {
            appstore,
            sougou
        }
    }
}
