// Stands in for the TJ SDK's event-name enums BelviNia.AnalyzeEvent and BelviNia.TJAnalyzeEvent
// (the game passes their names to TJSDKBase.AnalyzeEvent). Only the names the game uses.
namespace BelviNia
{
    public enum AnalyzeEvent
    {
        button_revive,
        Restart,
        Return,
        NO_ADS,
        button_ads,
        button_shop,
        Shop
    }

    public enum TJAnalyzeEvent
    {
        payment_1
    }
}
