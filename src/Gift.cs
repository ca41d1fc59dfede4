/*
 * Shows a gift sprite loaded from Resources by name and handles a purchase result. A result of 0
 * marks the gift as bought, unlocks two skins and adds two more on a first payment; a result of 1
 * shows a failure message.
 */
using UnityEngine;
using UnityEngine.UI;
using SnakeBalls;

public class Gift : MonoBehaviour
{
    Image GiftImg;
    string ShowedGift;
    // Use this for initialization
    void Awake()
    {
        GiftImg = GetComponent<Image>();
    }

    public void Show(string ShowedGift)
    {
        this.ShowedGift = ShowedGift;
        // Resources.Load returns null when no sprite exists under Gift/ with that name, which
        // leaves the Image with no sprite.
        GiftImg.sprite = Resources.Load<Sprite>("Gift/"+ ShowedGift);
    }

    public void Bought()
    {
        switch (ShowedGift)
        {
            case "gift":
                break;
        }
    }

    public void BughtResult(int result)
    {
        // Result values other than 0 and 1 change nothing and leave the gift object active.
        if (result == 0)
        {
            PlayerPrefs.SetString("GiftBought", "bought");
            PrefData.BoughtSkin(14);
            PrefData.BoughtSkin(15);
            if (PrefData.IsFirstPay())
            {
                PlayerPrefs.SetString("FirstPay", "false");
                UISceneManager.Instance.PromitMsg("购买成功，获得滑稽兄弟皮肤\n首次充值，获得首充皮肤");
                PrefData.BoughtSkin(13);
                PrefData.BoughtSkin(7);
            }
            else
            {
                UISceneManager.Instance.PromitMsg("购买成功，获得滑稽兄弟皮肤");
            }
        
            // The object is hidden only on success, so after a failed purchase the gift stays
            // visible for another try.
            gameObject.SetActive(false);
        }
        else if (result == 1)
        {
            UISceneManager.Instance.PromitMsg("购买失败");
        }
    }
}
