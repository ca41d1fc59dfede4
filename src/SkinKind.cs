/// <summary>
/// How a skin's head and body are drawn (SkinInfo.xml attribute SkinKind).
/// </summary>
public enum SkinKind
{
    // Every ball alike.
    Same,
    // A head wider than the body.
    HeadBigger,
    // Head and body from one set of images.
    HeadBodySame,
    // A wider head and a tail image on the last ball.
    HeadBiggerAndTail
}
