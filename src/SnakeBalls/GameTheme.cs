namespace SnakeBalls
{
    /// <summary>
    /// Game themes in price order (PrefData's theme prices are indexed by the integer value, Base
    /// first at 0). Names are also used as strings: PlayerPrefs keys and the Resources folders
    /// "GameSprite/&lt;Name&gt;/...".
    /// </summary>
    public enum GameTheme
    {
        Base,
        Christmas,
        Orange,
        LightBlue,
        DarkBlue
    }
}
