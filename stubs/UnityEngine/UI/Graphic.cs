// Stand-in for UnityEngine.UI.Graphic, Image and Text (Unity engine): UI graphics that keep their
// colour, sprite and text; nothing is drawn. Image.SetNativeSize sizes the RectTransform to the sprite.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        // The RectTransform takes the sprite's pixel size; without a sprite nothing changes, as in Unity.
        public void SetNativeSize()
        {
            RectTransform rt = GetComponent<RectTransform>();
            if (sprite != null && rt != null)
            {
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
