using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// The colour game ("ball mode"). While ModeEnabled, ball, block and ball item values are
    /// indices into colors: the snake starts with startSequenceCount cycles of every colour, a
    /// block breaks only under a head of its own colour, and a ball item puts its colour on the
    /// head. The start screen switches it on before a ball-mode run and off before a snake run;
    /// the snake and the board take the mode at the next load.
    /// </summary>
    [AddComponentMenu("SnakeBalls/ColorModeManager")]
    public class ColorModeManager : MonoBehaviour
    {
        public Color[] colors = new Color[]
        {
            new Color(0.94f, 0.27f, 0.27f), // red
            new Color(1f, 0.82f, 0.16f),    // yellow
            new Color(0.30f, 0.80f, 0.36f), // green
            new Color(0.22f, 0.52f, 0.96f)  // blue
        };
        public int startSequenceCount = 2;

        // Private
        private static ColorModeManager instance;

        // Properties
        public static ColorModeManager Instance { get { return instance; } }

        public static bool ModeEnabled { get; set; }

        public int ColorCount { get { return colors.Length; } }

        // Unity messages
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // The game always opens in snake mode.
                ModeEnabled = false;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
