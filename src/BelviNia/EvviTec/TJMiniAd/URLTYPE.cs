namespace BelviNia.EvviTec.TJMiniAd
{
    /// <summary>
    /// What a promo ad's click does: open a web page or download the app (JSON "urlType").
    /// </summary>
    public enum URLTYPE
    {
        h5,
        download
    }
}
