// Stand-in for UnityEngine.TextAsset, Texture, Texture2D, Sprite, Rect and AudioClip (Unity engine):
// plain assets. No art ships, so a texture knows only its size: from a PNG header when there are PNG
// bytes, else the fixed placeholder size; nothing is drawn.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // Size of the blank placeholder for missing art.
        internal const int PlaceholderSize = 100;

        internal Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // A texture for image bytes: the size a PNG header gives, else the placeholder size.
        internal static Texture2D FromBytes(byte[] bytes)
        {
            if (bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                return new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20));
            }
            return new Texture2D(PlaceholderSize, PlaceholderSize);
        }

        private static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; }

        // The part of the texture the sprite shows; nothing is drawn, so the texture and pivot are not kept.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.rect = rect;
            return s;
        }
    }

    public class AudioClip : Object
    {
    }
}
