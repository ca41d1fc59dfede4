/*
 * A pooled, numbered block that balls wear down. Each hit lowers its value, or in color mode kills
 * it only when the ball's value matches. At zero it spawns an effect, raises onBlockKilled,
 * returns to the pool and may start fury. All value writes except Hit's go through a private
 * setter that refreshes the label and color only when the number changes. On enable it resets its
 * hit flag, registers with BlockManager, rescales to the screen and applies the chosen theme; on
 * disable it unregisters.
 */
using System;
using DG.Tweening;
using UniPool;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/Block")]
    [SelectionBase]
    [ExecuteInEditMode]
    public class Block : SpawnItem
    {
        #region Fields


        /// <summary>
        /// Raised from Kill for every kill except self-kills, before the block returns to the pool.
        /// </summary>
        public static Action<Block> onBlockKilled;

        [SerializeField]
        private int value;
        public Text valueTextComponent;
        public Image colorImage;
        public Image snowBorder;

        public BoxCollider boxCollider;

        public bool furyBlock;

        /// <summary>
        /// Value the block was spawned with; the fury vibration test compares against this, not the
        /// remaining value.
        /// </summary>
        private int startValue;

        private bool hasBeenHit;



        #endregion

        #region Properties

        /// <summary>
        /// Setting the start value also sets the current value, which refreshes the label and color
        /// if the number differs.
        /// </summary>
        public int StartValue
        {
            get
            {
                return this.startValue;
            }
            set
            {
                this.startValue = value;
                this._Value = value;
            }
        }

        public int Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
            }
        }

        /// <summary>
        /// Single write path for the serialized value; assigning the same number skips
        /// OnValueChange entirely.
        /// </summary>
        private int _Value
        {
            get
            {
                return this.value;
            }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    this.OnValueChange();
                }
            }
        }

        public bool HasBeenHit
        {
            get
            {
                return this.hasBeenHit;
            }
        }

        /// <summary>
        /// Y of the bottom o the block.
        /// </summary>
        public float BottomY
        {
            get
            {
                return this.transform.position.y - this.Extent;
            }
        }
        protected override float Extent
        {
            get
            {
                return this.boxCollider.size.y * 0.5f;
            }
        }
        #endregion

        #region Methods	

        /// <summary>
        /// selfKill true suppresses both the kill event and the fury start, but the effect is still
        /// spawned, colored from the value before pooling.
        /// </summary>
        public void Kill(bool selfKill = false)
        {
            BlockFx fx = BlockFxFactory.Instance.CreateBlockFx();
            fx.transform.position = this.transform.position;
            fx.InitializeColor(this._Value);

            if (onBlockKilled != null && !selfKill)
            {
                onBlockKilled(this);
            }

            this.DestroyPoolInstance();

            if (this.furyBlock && !selfKill)
            {
                FuryManager.Instance.StartFury();
            }
        }

        /// <summary>
        /// In color mode the value is left alone and the block dies only if ball.Value equals it.
        /// Otherwise an invincible ball banks the whole remaining value as score and zeroes it, and
        /// a normal ball subtracts one: value 3 becomes 2 and survives, value 1 becomes 0 and dies.
        /// </summary>
        public void Hit(Ball ball)
        {
            this.hasBeenHit = true;

            bool willBeKilled = false;
            if (ColorModeManager.ModeEnabled)
            {
                willBeKilled = ball.Value == this._Value;
            }
            else
            {
                if (BallMovementManager.Instance.Invincible)
                {
                    GameFramework.SimpleGame.ScoreManager.Instance.AddScoreT(this.value, ball.transform);
                    // Writes the backing field directly, so the label is refreshed by the
                    // OnValueChange call in the survive branch, or not at all when the block dies.
                    this.value = 0;
                }
                else
                {
                    this.value--;
                }

                if (this.value <= 0)
                {
                    willBeKilled = true;
                }
            }

            if (willBeKilled)
            {
                // Vibrates only when fury is available and its vibration option is on, and then
                // either fury is running with a start value at or above vibrationBlockMinValue, or
                // this is a fury block.
                if (FuryManager.FuryAvailable && FuryManager.Instance.useVibrationWhenInFury &&
                    ((FuryManager.Instance.FuryInProgress && this.StartValue >= FuryManager.Instance.vibrationBlockMinValue) || this.furyBlock))
                {
                    Handheld.Vibrate();
                }

                this.Kill();
            }
            else
            {
                // Only surviving blocks notify BlockManager, which raises onBlockHit.
                BlockManager.Instance.NotifyBlockHit(this);

                this.OnValueChange();
            }


        }

        private void OnEnable()
        {
            this.hasBeenHit = false;
            this.OnValueChange();
            BlockManager.Instance.Register(this);

            // Inverts the scene scale so the block keeps a constant size: a ScreenScale of 2 gives
            // local scale 0.5.
            float scale = 1 / UISceneManager.ScreenScale;
            transform.localScale = Vector3.one * scale;

            this.snowBorder.gameObject.SetActive(PrefData.GetUseGameTheme() == GameTheme.Christmas);
            if (PrefData.GetUseGameTheme() == GameTheme.Christmas)
            {
                // Random.Range with int bounds excludes the upper one, so the sprite suffix is 0
                // to 3.
                this.snowBorder.sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Christmas.ToString() + "/BlockBorder_" + UnityEngine.Random.Range(0, 4));
            }
            else if (PrefData.GetUseGameTheme() == GameTheme.LightBlue)
            {
                valueTextComponent.color = Color.white;
            }

            // The fury star is tinted white on the LightBlue theme and black on every other theme.
            if (furyBlock)
            {
                if (PrefData.GetUseGameTheme() == GameTheme.LightBlue)
                {
                    this.transform.Find("StarImage").GetComponent<Image>().color = Color.white;
                }
                else
                {
                    this.transform.Find("StarImage").GetComponent<Image>().color = Color.black;
                }
            }


        }

        private void OnDisable()
        {
            // Instance can be null once the manager singleton has been destroyed, so unregistering
            // is skipped then.
            if (BlockManager.Instance != null)
            {
                BlockManager.Instance.Unregister(this);
            }
        }

        private void OnValueChange()
        {
            this.valueTextComponent.text = this.value.ToString();
            this.colorImage.color = BlockColorManager.Instance.GetBlockColor(this.value);
        }


        #endregion


    }

}
