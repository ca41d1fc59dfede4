/*
 * A spawnable bar whose height and width resize its image and box collider when they change. It
 * registers with BarManager while enabled and takes its sprite or color from the saved theme. It
 * also runs in edit mode, where BarManager may be absent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    // Ressemble à un block avec des dimensions spécifiques
    [SelectionBase]
    [ExecuteInEditMode]
    [AddComponentMenu("SnakeBalls/Bar")]
    public class Bar : SpawnItem
    {
        // Components
        public RectTransform imageRectTransform;
        public BoxCollider boxCollider;
        public Image image;

        // Private
        [SerializeField]
        private float height = 2.1f;

        [SerializeField]
        private float width = 0.16f;

        // Properties 
        public float Height
        {
            get { return height; }
            set
            {
                // Equal values skip the resize, so setting the same size again does no work.
                if (height != value)
                {
                    height = value;
                    OnSizeChange();
                }
            }
        }

        /// <summary>
        /// Half the height is reported as the extent used by SpawnItem.
        /// </summary>
        protected override float Extent { get { return Height * 0.5f; } }

        public float Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    OnSizeChange();
                }
            }
        }

        // Unity messages 
        void OnEnable()
        {
            // BarManager may be missing, as in edit mode.
            if (BarManager.Instance != null)
                BarManager.Instance.Register(this);

            // The Christmas theme and every other theme except LightBlue load the Base bar sprite.
            // LightBlue keeps the current sprite and only turns it black.
            if (PrefData.GetUseGameTheme() == GameTheme.Christmas)
            {
                image.sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Base.ToString() + "/Bar");
            }else if (PrefData.GetUseGameTheme() == GameTheme.LightBlue)
            {
                image.color = Color.black;
            }
            else
            {
                image.sprite = Resources.Load<Sprite>("GameSprite/" + GameTheme.Base.ToString() + "/Bar");
            }
        }

        void OnDisable()
        {
            if (BarManager.Instance != null)
                BarManager.Instance.Unregister(this);
        }

        private void OnSizeChange()
        {
            var size = imageRectTransform.sizeDelta;

            // Dividing by the local scale keeps the world size equal to width. For example, width
            // 0.16 with scale 0.01 gives a sizeDelta of 16.
            size.x = width / imageRectTransform.localScale.x;
            size.y = height * 1.15f / imageRectTransform.localScale.y;

            imageRectTransform.sizeDelta = size;
            // The collider takes the same unscaled sizes, with a depth of 1.
            boxCollider.size = new Vector3(size.x, size.y, 1);
        }
    }
}
