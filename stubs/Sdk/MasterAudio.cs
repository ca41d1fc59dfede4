// Stands in for the DarkTonic.MasterAudio audio plugin's namespace, which the game imports but does not use.
namespace DarkTonic.MasterAudio
{
    internal static class Placeholder
    {
    }
}
