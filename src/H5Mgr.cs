/*
 * Shows one promo picture on a camera-space canvas and opens its link when clicked, reporting a
 * show event and a click event. Instance builds the canvas from the Canvas(H5) resource on first
 * access and keeps it across scene loads.
 */
using BelviNia.EvviTec.TJMiniAd;
using UnityEngine;
using UnityEngine.UI;

public class H5Mgr : MonoBehaviour
{
    private static H5Mgr instance;

    public static H5Mgr Instance
    {
        get
        {
            // If the prefab lacks an H5Mgr component, instance stays null and a new copy is built
            // on every access.
            if (instance == null)
            {
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Canvas(H5)"));
                instance = go.GetComponent<H5Mgr>();

                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public void SetUp()
    {

    }

    // Use this for initialization
    void Start()
    {
        GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        GetComponent<Canvas>().worldCamera = Camera.main;

        // Needs a child named Image and a promo already loaded in TjminiCon when Start runs.
        gameObject.transform.Find("Image").GetComponent<Image>().sprite = TjminiCon.instance.promoOne.sprite;
        TJMain.Instance.ShowPromoEvent("wawaji");
    }
    public void Click()
    {
        Debug.Log("Click" + TjminiCon.instance.promoOne.promoLink + "url");
        Application.OpenURL(TjminiCon.instance.promoOne.promoLink);
        TJMain.Instance.ClickPromoEvent("wawaji");
    }
}
