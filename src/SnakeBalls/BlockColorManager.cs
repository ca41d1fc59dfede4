using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Colour of a block by its value: a ramp from colors[0] at 0 to the last colour at
    /// SpawnManager's maxBlockValue, so small blocks look calm and big ones hot. In colour mode a
    /// block's value is a colour index and takes that colour.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BlockColorManager")]
    public class BlockColorManager : MonoBehaviour
    {
        public Color[] colors = new Color[]
        {
            new Color(0.36f, 0.84f, 0.60f), // green
            new Color(0.96f, 0.84f, 0.26f), // yellow
            new Color(0.98f, 0.55f, 0.22f), // orange
            new Color(0.93f, 0.26f, 0.33f), // red
            new Color(0.78f, 0.22f, 0.62f)  // purple
        };

        // Private
        private static BlockColorManager instance;

        // Properties
        public static BlockColorManager Instance { get { return instance; } }

        // Methods

        /// <summary>
        /// For example, with 5 colours and a max of 50, a value of 25 is colors[2] and 31.25 half
        /// way between colors[2] and colors[3]. Values past the max keep the last colour.
        /// </summary>
        public Color GetBlockColor(int value)
        {
            if (ColorModeManager.ModeEnabled && value >= 0 && value < ColorModeManager.Instance.ColorCount)
                return ColorModeManager.Instance.colors[value];

            float position = Mathf.Clamp01((float)value / SpawnManager.Instance.maxBlockValue) * (colors.Length - 1);
            int index = Mathf.Min((int)position, colors.Length - 2);

            return Color.Lerp(colors[index], colors[index + 1], position - index);
        }

        // Unity messages
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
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
