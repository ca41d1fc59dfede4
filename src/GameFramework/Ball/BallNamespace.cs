namespace GameFramework.Ball
{
    /// <summary>
    /// Keeps the namespace, which GameView imports but takes nothing from. Inside GameFramework
    /// the simple name Ball means this namespace: write SnakeBalls.Ball for the ball.
    /// </summary>
    internal static class BallNamespace
    {
    }
}
