// Stand-in for DOTween (DG.Tweening): the enums the game names (Ease, LoopType, PathType, PathMode).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad, // DOTween's default ease, used by every tween the game does not SetEase
        InOutQuad,
        OutQuart,
        OutElastic,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    // Only orients the target along the path when a look-ahead is set, which the game never does.
    public enum PathMode
    {
        Ignore,
        Full3D
    }
}
