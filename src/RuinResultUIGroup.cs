/*
 * Holds the widgets of the dig result panel and fills them. InitUI hides every section and resets
 * each item slot, then SetItemInfo shows the level-up, level-max or normal section and writes one
 * slot per dug item. The caller runs InitUI first, so only the section chosen by SetItemInfo stays
 * visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

[System.Serializable]
public class RuinResultUIGroup
{
	// 通常発掘結果時オブジェクト
	public GameObject normalResultObject;

	// レベルアップ画像オブジェクト
	public GameObject levelupImage;

	// レベルアップ説明オブジェクト
	public GameObject levelUpExplainObject;

	// レベルMAX説明オブジェクト
	public GameObject levelMaxExplainObject;

	// 通常発掘結果時テキスト
	public Text normalResultText;

	// レベルMAXテキスト
	public Text levelMaxText;

	// バッテリー説明テキスト
	public Text batteryExplainText;

	// 発掘LVテキスト
	public Text levelTitle1;
	public Text levelTitle2;

	// 旧発掘LVテキスト
	public Text oldLevelValue;

	// 新発掘LVテキスト
	public Text newLevelValue;

	// 遺物アイテム
	public RuinResultItemController[] items;

	/// <summary>
	/// UIの初期化
	/// </summary>
	public void InitUI()
	{
		normalResultObject.SetActive(false);
		levelupImage.SetActive(false);
		levelUpExplainObject.SetActive(false);
		levelMaxExplainObject.SetActive(false);

		foreach (RuinResultItemController item in items)
		{
			item.InitItemInfo();
		}
	}

	/// <summary>
	/// 遺物IDリスト設定
	/// </summary>
	/// <param name="itemList">遺物IDリスト</param>
	/// <param name="newLevel">新しい遺跡発掘レベル（発掘レベルアップしている場合のみ）</param>
	public void SetItemInfo(List<int> itemList, int newLevel)
	{
		// 発掘レベルアップ
		if (newLevel > 0)
		{
			// 効果音再生
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.LevelUp);

			// Any newLevel above 0 counts as a level-up; 0 or below takes the normal result
			// branch.
			levelupImage.SetActive(true);

			if (newLevel == GameSettings.RUIN_MAX_LEVEL)
			{
				// 発掘レベル最大説明
				levelMaxExplainObject.SetActive(true);

				// レベルMAXテキスト
				levelMaxText.text = "発掘レベルMAX";
				// バッテリー説明テキスト
				batteryExplainText.text = string.Format("{0}の発掘が可能に\nなりました！", SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(GameSettings.BATTERY_PACK_ID));
			}
			else
			{
				// 発掘レベルアップ説明
				levelUpExplainObject.SetActive(true);

				// 発掘LVテキスト
				levelTitle1.text = levelTitle2.text = "発掘LV";
				// 旧発掘LV
				oldLevelValue.text = (newLevel - 1).ToString();
				// 新発掘LV
				newLevelValue.text = newLevel.ToString();
			}
		}
		// 通常発掘
		else
		{
			// 効果音再生
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Succeeded);

			normalResultObject.SetActive(true);

			// 発掘結果テキスト
			normalResultText.text = "次のアイテムを入手しました。";
		}

		// 遺物情報
		for (int i = 0; i < itemList.Count; i++)
		{
			// Slots are indexed by list position, so the list can hold at most items.Length ids;
			// each id is flagged new when the user has no data for it yet.
			int itemId = itemList[i];
			bool isNew = !SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(itemId);
			items[i].SetItemInfo(itemId, isNew);
		}
	}
}
