/*
 * Shows the icon, name and description of the item looked up by ID in master data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniFramework.Generic;
using System.Text.RegularExpressions;

[Serializable]
public class ItemDetailGroup
{
	public Image icon;
	public Text name;
	public Text explain;

	public void SetItemInfo(int itemId)
	{
		var item = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(itemId);

		icon.sprite = item.sprite;
		name.text = item.name;
		// Turns stored escape sequences such as \n into real characters.
		explain.text = Regex.Unescape(item.explain);
	}
}
