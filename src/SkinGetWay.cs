/// <summary>
/// How a skin is unlocked (SkinInfo.xml attribute SkinGetWay).
/// </summary>
public enum SkinGetWay
{
    coin,
    share
}
