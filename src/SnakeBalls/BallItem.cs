using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    /// <summary>
    /// Pickup spawned ahead of the snake. When the head touches it, the snake is given its value:
    /// that many balls in snake mode, or in colour mode its colour, which goes on the head
    /// (BallSnake.Give). It then goes back to the pool.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallItem")]
    public class BallItem : SpawnItem
    {
        // Components
        public BoxCollider boxCollider; // Trigger.
        public Image colorImage;
        public Text valueTextComponent;

        // Private
        [SerializeField]
        private int value = 1;

        // Properties
        public int Value
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnValueChange();
                }
            }
        }

        protected override float Extent { get { return boxCollider.size.y * 0.5f; } }

        // Unity messages
        void OnEnable()
        {
            BallItemManager.Instance.Register(this);

            // The item shows a ball of the current skin, which is why a skin change clears the
            // items on the board (BallItemFactory.RealClear).
            var skin = BallSnake.Instance.currentSkin;
            colorImage.sprite = Resources.Load<Sprite>("Skin/Sprite/" + skin.skinIndex + (skin.bodyElementCount == 0 ? "/head" : "/0"));

            // Same text colours as the snake's ball counter.
            valueTextComponent.color = PrefData.GetUseGameTheme() == GameTheme.LightBlue ? Color.black : Color.white;

            OnValueChange();
        }

        void OnDisable()
        {
            // BallItemManager may already be gone when items are disabled during teardown.
            if (BallItemManager.Instance != null)
                BallItemManager.Instance.Unregister(this);
        }

        void OnTriggerEnter(Collider other)
        {
            Ball_Collider ballCollider = other.GetComponent<Ball_Collider>();
            // Only the head picks items up.
            if (ballCollider == null || !ballCollider.ball.CanHit)
                return;

            ballCollider.ball.BallSnake.Give(value);
            DestroyPoolInstance();
        }

        // Methods

        /// <summary>
        /// Snake mode shows the number of balls given; colour mode shows only the colour.
        /// </summary>
        private void OnValueChange()
        {
            if (ColorModeManager.ModeEnabled && value >= 0 && value < ColorModeManager.Instance.ColorCount)
            {
                valueTextComponent.enabled = false;
                colorImage.color = ColorModeManager.Instance.colors[value];
            }
            else
            {
                valueTextComponent.enabled = true;
                valueTextComponent.text = value.ToString();
                colorImage.color = Color.white;
            }
        }
    }
}
