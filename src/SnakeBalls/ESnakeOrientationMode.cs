namespace SnakeBalls
{
    /// <summary>
    /// How BallSnake turns the ball images: Fixed keeps them upright, LookNextBall points each
    /// follower at the ball ahead of it, FollowTangent follows the trail between the balls ahead
    /// and behind.
    /// </summary>
    public enum ESnakeOrientationMode
    {
        Fixed,
        LookNextBall,
        FollowTangent
    }
}
