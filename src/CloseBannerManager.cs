/*
 * Shows or hides a close button and keeps that choice in a static flag, so a new instance restores
 * the last state in Awake. A click runs the no-ads action of whichever screen is current, the
 * start view or the end view; on any other screen it does nothing.
 */
using SnakeBalls;
using UnityEngine;

public class CloseBannerManager : MonoBehaviour
{
    public GameObject closeBtn;
    public static bool showClose = false;
    public static CloseBannerManager Instance;

    private void Awake()
    {
        Instance = this;
        if (showClose)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }


    public void Show()
    {
        showClose = true;
        // Making this the last sibling draws it above every other child of the same parent.
        transform.SetAsLastSibling();
        closeBtn.gameObject.SetActive(true);
        
    }

    public void Hide()
    {
        showClose = false;
        closeBtn.gameObject.SetActive(false);
    }

    public void CloseButtonClick()
    {
        if (UISceneManager.Instance.GetCurSceneName() == UISceneManager.SceneName.StartView)
        {
            UISceneManager.Instance.GetCurSceneObj().GetComponent<StartView>().removeAdBtn.GetComponent<
            NoAdButton>().NoAd();
        }
        else if (UISceneManager.Instance.GetCurSceneName() == UISceneManager.SceneName.EndView)
        {
            UISceneManager.Instance.GetCurSceneObj().GetComponent<EndView>().NoAds();
        }
    }

    public void SetAsLastSibling()
    {
        transform.SetAsLastSibling();
    }
}
