/// <summary>
/// Which screen the player is on (PKListener.State): the back key and the ad callbacks act on it.
/// </summary>
public enum GameState
{
    OnStart,
    OnStore,
    OnStoreSecond,
    OnEnd,
    Pause,
    Playing
}
