/*
 * Fills popup item slots from parallel ID and amount arrays, hiding every slot first and then
 * showing each slot whose ID is found in master data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniFramework.Generic;

[Serializable]
public class GetItemGroup
{
	public Text titleText;

	public GameObject[] itemArray;

	public Image[] iconArray;
	public Text[] amountArray;

	private void Init()
	{
		foreach(var item in itemArray)
		{
			item.SetActive(false);
			titleText.text = "アイテムを入手しました";
		}
	}

	public void SetInfo(int[] itemIdArray, int[] itemAmountArray)
	{
		Init();

		for (int i = 0; i < itemIdArray.Length; i++)
		{
			int id = itemIdArray[i];
			var item = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(id);
			// An unknown ID leaves its slot hidden while later slots still fill.
			if (item != null)
			{
				itemArray[i].SetActive(true);
				iconArray[i].sprite = item.sprite;
				amountArray[i].text = itemAmountArray[i].ToString();
			}
		}
	}
}
