/*
 * Builds the shop's skin grid once from the skin config, marks the skin in use, and saves the
 * price of the cheapest locked skin so other screens can compare coins against it. Awake registers
 * the static instance and runs the build, and the isCreate flag makes any later call return early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SnakeBalls;

/// <summary>
/// 商店按钮介绍界面
/// </summary>
public class ShopItems : MonoBehaviour
{
	public static ShopItems _instance;
	//创建出来的item的个数
	public int ItemCount { get; private set; }

	public bool isCreate;
	public Skin skinPrefab;
	Skin skinTmp;
	public Transform skinParentTrans;
	public Skin[] skins;
    public ScrollRect scroll;

	//记录最低价格的皮肤
	public List<Skin> priceList = new List<Skin>();

	private void Awake()
	{
		_instance = this;
		CreateItems();
	}

	void CreateItems()
	{
		if (isCreate)
		{
			return;
		}
		// One card per config entry, in config order, so skins[i] matches Infos[i].
		skins = new Skin[SkinConfig.Instance.Infos.Count];
		for (int i = 0; i < SkinConfig.Instance.Infos.Count; i++)
		{
			skins[i] = Instantiate(skinPrefab, skinParentTrans);
            skins[i].Init(SkinConfig.Instance.Infos[i].skinIndex, SkinConfig.Instance.Infos[i].skinPrice, SkinConfig.Instance.Infos[i].skinDes, SkinConfig.Instance.Infos[i].skinGetWay, SkinConfig.Instance.Infos[i].skinKind, SkinConfig.Instance.Infos[i].bodyElementCount, SkinConfig.Instance.Infos[i].skinType);
		}

		for (int j = 0; j < skins.Length; j++)
		{
			var oriColor = skins[j].nameBg.GetComponent<Image>().color;
			skins[j].SkinPriceText.transform.localPosition = new Vector3(0, 55.2f, 0);
			skins[j].nameBg.GetComponent<Image>().color = new Color(oriColor.r, oriColor.g, oriColor.b, 0.5f);
			if (skins[j].SkinIndex == PrefData.GetCurrentSkin())
			{
				if (!skins[j].IsLocked)
				{
					skins[j].Board.SetActive(true);
					skins[j].OnItemSelect(skins[j]);
				}
				// DoubleClick runs for the current skin even when it is locked, while selection
				// and its board happen only when it is unlocked.
				skins[j].DoubleClick();
			}
		}

		int minPrice = 0;
		// Starts from the first locked price, and the next loop lowers it to the minimum: locked
		// prices 300, 200, 500 give 200. With no locked skin it stays 0.
		for (int i = 0; i < skins.Length; i++)
		{
			if (skins[i].IsLocked)
			{
				minPrice = skins[i].SkinPrice;
                break;
			}
		}

		for (int i = 0; i < skins.Length; i++)
		{
            if (skins[i].IsLocked && skins[i].SkinPrice <= minPrice)
			{
				minPrice = skins[i].SkinPrice;
			}
		}

		PrefData.SetPriceMin(minPrice);

		minPrice = 0;

		isCreate = true;
		// 滚动条定位到当前使用皮肤所在行
		int currentIndex = SkinConfig.Instance.Infos.FindIndex(s => s.skinIndex == PrefData.GetCurrentSkin());
		// Rounds down to the first index of its three-card row, so index 7 gives 6.
		int rowStart = currentIndex - currentIndex % 3;
		scroll.verticalNormalizedPosition = 1f - (float)rowStart / (skins.Length - 1);
	}
}
