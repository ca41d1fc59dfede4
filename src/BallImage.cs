/*
 * Puts the given sprite on this object's Image, sets the Image to the sprite's native size, then
 * scales the RectTransform's sizeDelta down to 1.5 percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallImage : MonoBehaviour
{

    Image Img;

    // Use this for initialization
    void Awake()
    {
        Img = GetComponent<Image>();
    }

    public void UpdateBallImg(Vector2 sizeDelta, Sprite sprite)
    {
        Img.sprite = sprite;
        Img.SetNativeSize();
        GetComponent<RectTransform>().sizeDelta *= 0.015f;
    }

}
