// Stand-in for UnityEngine.Screen (Unity engine), plain, for running the game without Unity:
// a portrait phone screen of 1080 x 1920 pixels at 440 dpi.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; } = 440f;
    }
}
