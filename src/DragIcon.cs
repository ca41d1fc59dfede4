/*
 * Lets a UI icon be dragged around the screen. On release it slides to the nearer side edge, and
 * that spot is remembered in PlayerPrefs. OnPointerDown records the grab offset, OnDrag adds that
 * offset to each pointer point, and OnPointerUp snaps and saves the icon through MoveTo. Start
 * restores the saved spot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DragIcon : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler ,IEndDragHandler {

    public RectTransform canvas;
    private RectTransform imgRect;
    //拖移时相对物体锚点的偏移
    private Vector2 offset = new Vector3();

    public RectTransform left;
    public RectTransform right;  
    /// <summary>
    /// Gap kept between the icon and the left or right marker when snapping. With left at x = -500,
    /// the icon rests at -420.
    /// </summary>
    private float offsetX = 80;

    public Button button;

    // Use this for initialization
    void Start () {
        imgRect = GetComponent<RectTransform>();

        Vector2 pos = Vector2.zero;
        // On first run the X key is filled with the left-edge snap spot, so the -450 fallback
        // below is never read. Y falls back to 0.
        if (!PlayerPrefs.HasKey("DragIconPosX")) {
            PlayerPrefs.SetFloat("DragIconPosX", left.localPosition.x + offsetX);
        }
        pos.x = PlayerPrefs.GetFloat("DragIconPosX",-450);
        pos.y = PlayerPrefs.GetFloat("DragIconPosY",0);
        imgRect.anchoredPosition = pos;
    }
    //按下的时候
    public void OnPointerDown(PointerEventData eventData) {
        Vector2 screenPos = eventData.position;
        Vector2 localPos = new Vector2();

        bool result = RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas,screenPos,eventData.enterEventCamera,out localPos);

        if (result) {//本地坐标存在
            //记录按下后的偏移
            offset = imgRect.anchoredPosition - localPos;
        }
    }
    //拖移进行中
    public void OnDrag(PointerEventData eventData) {
        // Turns the button off for the rest of the drag so it does not react while the icon moves.
        // OnEndDrag turns it back on.
        if (button.enabled) {
            button.enabled = false;
        }
        Vector2 screenPos = eventData.position;
        Vector2 localPos = new Vector2();

        bool result = RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas,screenPos, eventData.enterEventCamera, out localPos);
        // Pointer points beyond half the screen width or height from the canvas origin are
        // ignored, leaving the icon where it last was.
        if (localPos.x < Screen.width*- 0.5f || localPos.x > Screen.width * 0.5f) {
            return;//超出x轴范围
        }
        if (localPos.y < Screen.height * -0.5f || localPos.y > Screen.height * 0.5f) {
            return;//超出Y轴范围
        }
        if (result) {
            //本地改变物体的位置
            imgRect.anchoredPosition = offset + localPos;
        }
    }

    //松开的时候
    public void OnPointerUp(PointerEventData eventData) {
        //自动贴边逻辑
        offset = Vector2.zero;
        // Because offset was just zeroed, y is clamped to exactly plus or minus half the screen
        // height.
        float y = imgRect.anchoredPosition.y;
        if (y > Screen.height * 0.5f) {
            y = Screen.height * 0.5f - offset.y;
        }
        if (y < Screen.height * -0.5f) {
            y = Screen.height * -0.5f + offset.y;
        }


        // An icon left of the canvas centre snaps to the left marker. An icon at x = 0 or further
        // right snaps to the right one.
        if (imgRect.anchoredPosition.x < 0) {
            Vector2 targetPos = new Vector2(left.localPosition.x + offsetX, y);
            MoveTo(targetPos);
        }
        else {//右边
            Vector2 targetPos = new Vector2(right.localPosition.x - offsetX, y);
            MoveTo(targetPos);
        }      
    }

    /// <summary>
    /// Tweens the anchored position over 0.3 s with an overshooting ease. The target is saved at
    /// once, so the snapped spot is what gets restored even if the tween is cut short.
    /// </summary>
    private void MoveTo(Vector2 targetPos) {
        
        imgRect.DOAnchorPos(targetPos, 0.3f).SetEase(Ease.OutBack);
        PlayerPrefs.SetFloat("DragIconPosX",targetPos.x);
        PlayerPrefs.SetFloat("DragIconPosY",targetPos.y);
    }

    public void OnEndDrag(PointerEventData eventData) {
        button.enabled = true;
        offset = Vector2.zero;
    }
}
