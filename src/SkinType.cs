/// <summary>
/// A skin's family (SkinInfo.xml attribute SkinType): the face skins that get their own head
/// size, and Normal for every other skin.
/// </summary>
public enum SkinType
{
    Normal,
    MGDZ,
    BFX,
    CR,
    GTX,
    MLA,
    SDX,
    YYT1,
    YYT2,
    ZZX,
    XK,
    XAX,
    XC
}
