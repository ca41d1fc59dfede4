// Stand-in for UnityEngine.Random, LayerMask and Gizmos (Unity engine), and the namespaces
// UnityEngine.Assertions and UnityEngine.Advertisements, which the game imports but does not use.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        // Runner.Boot: a new sequence.
        private static void ResetForBoot()
        {
            source = new System.Random();
        }

        // max excluded (min if max <= min), as in Unity.
        public static int Range(int min, int max)
        {
            return max > min ? source.Next(min, max) : min;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + value * (max - min);
        }

        // 0 to 1, both included.
        public static float value
        {
            get { return source.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; any other name is -1 (no such layer).
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    public static class Gizmos
    {
        // Gizmos are drawn only in the editor's scene view, which does not exist here.
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}

namespace UnityEngine.Assertions
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Advertisements
{
    internal static class Placeholder
    {
    }
}
