/*
 * Holds one promoted app's settings and its three images: an icon and portrait and landscape
 * insert pictures. The textures are assigned from outside; each sprite property builds a Sprite
 * from its texture on first read and caches it. Assigning a texture clears its cached sprite, and
 * the ready flags only test whether each texture is present.
 */
using UnityEngine;

namespace BelviNia.EvviTec.TJMiniAd
{
    public class TJDataItem
    {
        public bool enable = false;
        public string id = string.Empty;
        public string title = string.Empty;
        public string appTitle = string.Empty;
        public string appDescription = string.Empty;
        public string appCtatext = string.Empty;
        public string clickUrl = string.Empty;
        public string iconUrl = string.Empty;
        public string insertUrl_portrait = string.Empty;
        public string insertUrl_landscape = string.Empty;
        public string videoUrl = string.Empty;
        public string packages = string.Empty;
        /// <summary>
        /// Items default to the h5 URL type unless it is set.
        /// </summary>
        public URLTYPE urlType = URLTYPE.h5;
        Texture2D _iconTexture2D;
        Texture2D _insertTexture2D_portrait;
        Texture2D _insertTexture2D_landscape;

        Sprite _iconSprite;
        Sprite _insertSprite_portrait;
        Sprite _insertSprite_landscape;

        /// <summary>
        /// Ready means the texture is assigned; the sprite is built only when first read.
        /// </summary>
        public bool isIconReady
        {
            get { return iconTexture2D != null; }
        }

        public bool isInsertReady_portrait
        {
            get { return insertTexture2D_portrait != null; }
        }

        public bool isInsertReady_landscape
        {
            get { return insertTexture2D_landscape != null; }
        }


        public Texture2D iconTexture2D
        {
            get { return _iconTexture2D; }
            // Replacing a texture drops the cached sprite, so the next read builds it anew.
            set { _iconTexture2D = value; _iconSprite = null; }
        }
        public Texture2D insertTexture2D_portrait
        {
            get { return _insertTexture2D_portrait; }
            set { _insertTexture2D_portrait = value; _insertSprite_portrait = null; }
        }
        public Texture2D insertTexture2D_landscape
        {
            get { return _insertTexture2D_landscape; }
            set { _insertTexture2D_landscape = value; _insertSprite_landscape = null; }
        }

        public Sprite iconSprite
        {
            get
            {
                if (iconTexture2D != null)
                {
                    if (_iconSprite == null)
                    {
                        // The sprite covers the whole texture with its pivot at the centre; a
                        // 128×64 texture gives Rect(0, 0, 128, 64) and pivot (0.5, 0.5).
                        _iconSprite = Sprite.Create(iconTexture2D, new Rect(0, 0, iconTexture2D.width, iconTexture2D.height), new Vector2(0.5f, 0.5f));
                    }
                    return _iconSprite;
                }
                else
                {
                    // Without a texture nothing is cached, so reading again after one is assigned
                    // builds the sprite then.
                    Debug.Log("icon texture2D 为空");
                    return null;
                }
            }
        }

        public Sprite insertSprite_portrait
        {
            get
            {
                if (insertTexture2D_portrait != null)
                {
                    if (_insertSprite_portrait == null)
                    {
                        // Built and cached the same way as the icon sprite, and reset when the
                        // portrait texture is replaced.
                        _insertSprite_portrait = Sprite.Create(insertTexture2D_portrait, new Rect(0, 0, insertTexture2D_portrait.width, insertTexture2D_portrait.height), new Vector2(0.5f, 0.5f));
                    }
                    return _insertSprite_portrait;
                }
                else
                {
                    Debug.Log("insert texture2D portrait 为空");
                    return null;
                }
            }
        }
        public Sprite insertSprite_landscape
        {
            get
            {
                if (insertTexture2D_landscape != null)
                {
                    if (_insertSprite_landscape == null)
                    {
                        // The landscape sprite follows the same lazy build and is dropped when its
                        // texture is replaced.
                        _insertSprite_landscape = Sprite.Create(insertTexture2D_landscape, new Rect(0, 0, insertTexture2D_landscape.width, insertTexture2D_landscape.height), new Vector2(0.5f, 0.5f));
                    }
                    return _insertSprite_landscape;
                }
                else
                {
                    // A missing landscape texture logs this message and returns null on every read
                    // until a texture is set.
                    Debug.Log("insert texture2D landscape 为空");
                    return null;
                }
            }
        }


    }
}
