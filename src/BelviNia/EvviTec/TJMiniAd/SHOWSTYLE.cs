namespace BelviNia.EvviTec.TJMiniAd
{
    /// <summary>
    /// How a promo is shown (JSON "showStyle"); icon is the default.
    /// </summary>
    public enum SHOWSTYLE
    {
        icon
    }
}
