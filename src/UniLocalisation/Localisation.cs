namespace UniLocalisation
{
    /// <summary>
    /// Localised texts by id, in the device language: the game's table read by ZHLocalization.
    /// </summary>
    public static class Localisation
    {
        public static string GetString(string id)
        {
            return ZHLocalization.GetString(id);
        }
    }
}
