namespace BelviNia.EvviTec.TJMiniAd
{
    /// <summary>
    /// The promo server's two ad lists.
    /// </summary>
    public enum ADTYPE
    {
        icon,
        insert
    }
}
