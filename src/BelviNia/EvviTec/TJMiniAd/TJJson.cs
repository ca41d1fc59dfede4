namespace BelviNia.EvviTec.TJMiniAd
{
    /// <summary>
    /// The promo and analytics side's name for the SDK's JSON (BelviNia.Tools.TJMiniJSON.Json).
    /// </summary>
    public static class TJJson
    {
        public static object Deserialize(string json)
        {
            return BelviNia.Tools.TJMiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return BelviNia.Tools.TJMiniJSON.Json.Serialize(obj);
        }
    }
}
