/*
 * Shows a short strip of skin cards on a preview screen. Ten cards are created once in Awake and
 * refilled by RandomShow each time the object is enabled or Show is called. The strip holds the
 * current skin followed by a fixed list of skin ids, and the current skin's card is moved to the
 * front and selected. CoinImageAni gives the shop button a punch-scale bounce.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SnakeBalls;

public class ShowedList : MonoBehaviour
{
    public static ShowedList _instance;
    public Skin skinPrefab;
    Skin skinTmp;
    public Transform skinParentTrans;
    public Skin[] skins;

    public GameObject shopBtnGo;
    public Transform uiGrid;

    public ScrollRect scrollRect;
    public GameObject all;

    public int selectedTempSkin;

    List<int> RandomIndexs = new List<int>();
    /// <summary>
    /// Fixed skin ids shown after the current skin. They are matched against skinIndex in the skin
    /// config, not used as positions.
    /// </summary>
    int[] skinList = new int[] { 10, 6, 23, 25, 35, 37, 33, 32, 39 };

    //存储随机的皮肤
    public List<int> Indexs = new List<int>();

    private void Awake()
    {
        // Awake runs before OnEnable, so the cards exist when the first RandomShow runs.
        _instance = this;
        CreateSkin();
    }
    
    void Start()
    {
        selectedTempSkin = 0;
    }

    void CreateSkin()
    {
        skins = new Skin[10];
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i] = Instantiate(skinPrefab, skinParentTrans);
        }
    }

    /// <summary>
    /// 金币入场动画
    /// </summary>
    public void CoinImageAni()
    {
        shopBtnGo.transform.DOKill();
        // Scale is reset after killing tweens so a repeated call starts the punch from 1 rather
        // than in the middle of a bounce.
        shopBtnGo.transform.localScale = Vector3.one;
        shopBtnGo.transform.DOPunchScale(Vector3.one * 0.3f, 1.4f, 10, 1).OnComplete(() =>
        {
            shopBtnGo.transform.localScale = Vector3.one;
        });
        StartCoroutine(red());
    }

    IEnumerator red()
    {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// 第一次打开游戏商店的显示方式
    /// </summary>
    public void Show()
    {
        RandomShow();
    }

    private void OnEnable()
    {
        RandomShow();
    }

    /// <summary>
    /// 随机显示皮肤
    /// </summary>
    public void RandomShow()
    {
        Indexs.Clear();

        if (Indexs.Count == 0)
        {
            Indexs.Add(PrefData.GetCurrentSkin());
        }

        // The current skin is skipped here so it appears once. If it is in the list, Indexs holds
        // 9 ids and the tenth card is moved last and hidden; otherwise it holds 10 and every card
        // is shown.
        for (int i = 0; i < skinList.Length; i++)
        {
            if (skinList[i] == PrefData.GetCurrentSkin())
            {
                continue;
            }
            Indexs.Add(skinList[i]);
        }
        
		if (Indexs.Count != 10)
		{
            skins[skins.Length - 1].gameObject.transform.SetAsLastSibling();
            skins[skins.Length - 1].gameObject.SetActive(false);
		}
		else
		{
            skins[skins.Length - 1].gameObject.SetActive(true);
		}

        int skinCount = 0;
        // 初始化
        for (int i = 0; i < Indexs.Count; i++)
        {
            // Each id fills the next card in Indexs order, and an id that is not in the config
            // fills no card.
            for (int j = 0; j < SkinConfig.Instance.Infos.Count; j++)
            {
                if (Indexs[i] == SkinConfig.Instance.Infos[j].skinIndex)
                {
                    skins[skinCount].Init(SkinConfig.Instance.Infos[j].skinIndex, SkinConfig.Instance.Infos[j].skinPrice, SkinConfig.Instance.Infos[j].skinDes, SkinConfig.Instance.Infos[j].skinGetWay, SkinConfig.Instance.Infos[j].skinKind, SkinConfig.Instance.Infos[j].bodyElementCount, SkinConfig.Instance.Infos[j].skinType);
                    skinCount++;
                }
            }
        }

        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i].SkinIndex == PrefData.GetCurrentSkin())
            {
                skins[i].transform.SetAsFirstSibling();
                skins[i].Board.SetActive(true);
                skins[i].OnItemSelect(skins[i]);
                break;
            }
        }

        // Cards in this strip show no name background or price, and the lock icon is moved for
        // this layout.
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i].nameBg.SetActive(false);
            skins[i].SkinPriceText.gameObject.SetActive(false);
            skins[i].LockImg.transform.localPosition = new Vector3(10, 69, 0);
        }

        // Puts the all object ahead of the current skin's card, which was just moved first.
        all.transform.SetAsFirstSibling();
    }
}
