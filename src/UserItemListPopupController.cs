/*
 * Base for item list popups. On first use it builds scroll-view rows of three items for each item
 * category, then opens or closes the list panel with a scale tween. CreateListAndShow is the entry
 * point for subclasses: it creates the rows once, guarded by initialized, refreshes every row,
 * then animates the panel in. OnSelectedItem records the chosen id and amount and is virtual so
 * subclasses can act on it. The tab handler shows only the group whose index matches the chosen
 * category.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniFramework.Generic;

public class UserItemListPopupController : MonoBehaviour
{
	// 資材リストパネル
	public Transform listPanel;

	// アイテム種別グループ
	public GameObject[] itemLayoutGroup;

	// 行パーツ親
	public Transform[] itemListParents;

	// 行パーツ
	public GameObject itemListRowPrefab;

	public PopupController popupController;

	// リスト選択情報
	protected int selectedItemId;
	protected int selectedItemAmount;

	// リストのインスタンス化が終わっているか
	private bool initialized;

	// ポップアップ表示トゥイーン情報
	private Tween listTweener;

	// 行コントローラリスト
	protected List<UserItemListRowController> rowList = new List<UserItemListRowController>();

	/// <summary>
	/// ポップアップ表示トゥイーン情報初期化
	/// </summary>
	private void InitListTweener()
	{
		// Runs in each tween's completion handler to discard the finished tween.
		listTweener.Kill();
		listTweener = null;
	}

	// リストの作成表示
	protected void CreateListAndShow()
	{
		// リストを作成
		CreateList();
		// リストの所持数を更新
		UpdateItemStatus();

		// リストパネル表示
		ShowListPanel();
	}

	// リストを作成
	private void CreateList()
	{
		//リストのインスタンス化が終わっていない場合実施
		if (!initialized)
		{
			// アイテム種別ごとにリスト行のコンテンツ作成
			for (int i = 0; i < itemLayoutGroup.Length; i++)
			{
				// スクロールビュー
				Transform parent = itemListParents[i];

				// アイテムマスターデータ
				ItemData[] itemDataArray = null;

				// アイテム種別
				switch ((UserItemToggleType)i)
				{
					// The loop index is cast to UserItemToggleType, so itemLayoutGroup and
					// itemListParents must follow that enum's order; an index with no case leaves
					// the array null and gets no rows.
					case UserItemToggleType.CityItem:
						// 都市資材一覧
						itemDataArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemDataArrayByCategory(ItemCategory.CityItem);
						break;
					case UserItemToggleType.RuinItem:
						// 遺物一覧
						itemDataArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemDataArrayByCategory(ItemCategory.RuinItem);
						break;
					case UserItemToggleType.ProductItem:
						// 生産品一覧
						itemDataArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemDataArrayByCategory(ItemCategory.ProductItem);
						break;
					default:
						break;
				}

				if (itemDataArray != null && itemDataArray.Length > 0)
				{
					// リスト作成
					int rowNum = (itemDataArray.Length % 3 == 0) ? (itemDataArray.Length / 3) : ((itemDataArray.Length / 3) + 1);
					// itemIndex is pre-incremented and carried across rows, so items fill the rows
					// in array order: row 0 takes 0–2, row 1 takes 3–5.
					int itemIndex = -1;
					for (int j = 0; j < rowNum; j++)
					{
						GameObject row = Instantiate(itemListRowPrefab);
						row.transform.SetParent(parent);
						// SetParent keeps the world transform by default, so scale and local
						// position are reset to fit the layout.
						row.transform.localScale = Vector3.one;
						row.transform.localPosition = Vector3.zero;

						UserItemListRowController controller = row.GetComponent<UserItemListRowController>();
						// Each row keeps a reference back to this popup and the ids it shows;
						// rowList collects the rows of all categories.
						controller.popupController = this;
						rowList.Add(controller);
						for (int k = 0; k < 3; k++)
						{
							++itemIndex;
							if (itemDataArray.Length <= itemIndex)
							{
								break;
							}

							controller.elementItemIdList.Add(itemDataArray[itemIndex].id);
						}
					}
				}
			}

			// Set after all categories are built, so later calls to CreateListAndShow reuse the
			// existing rows and only refresh them.
			initialized = true;
		}
	}

	// リスト行の所持数を更新
	private void UpdateItemStatus()
	{
		foreach (var row in rowList)
		{
			// Every row in every category is refreshed on each open, not only the rows of the
			// visible tab.
			row.SetItemInfo();
		}
	}

	/// <summary>
	/// リストパネルを開く
	/// </summary>
	private void ShowListPanel()
	{
		// 再生中の場合は中止する
		if (listTweener != null && listTweener.IsPlaying())
		{
			return;
		}

		gameObject.SetActive(true);

		listTweener =
			listPanel.DOScale(Vector2.one, 0.1f).
			SetEase(Ease.InCirc).
			OnStart(() =>
			{
				listPanel.gameObject.SetActive(true);
			}).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitListTweener();
			});
	}

	/// <summary>
	/// リストパネルを隠す
	/// </summary>
	protected void HideListPanel()
	{
		// 再生中の場合は中止する
		if (listTweener != null && listTweener.IsPlaying())
		{
			return;
		}

		listTweener =
			listPanel.DOScale(Vector2.zero, 0.1f).
			SetEase(Ease.InCirc).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitListTweener();

				// スクロールビューの行位置を先頭に戻す
				foreach (Transform parent in itemListParents)
				{
					RectTransform parentRect = parent.GetComponent<RectTransform>();
					// Only y is reset to 0, which scrolls each list back to its top for the next
					// open; x is kept.
					parentRect.anchoredPosition = new Vector2(parentRect.anchoredPosition.x, 0f);
				}

				listPanel.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
	}

	// アイテムの選択処理
	public virtual void OnSelectedItem(int itemId, int itemAmount)
	{
		// The base class only records the selection; overrides decide what to do with it.
		selectedItemId = itemId;
		selectedItemAmount = itemAmount;
	}

	// 閉じるボタン押下
	public void OnClickClose()
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

		HideListPanel();
	}

	// 「タブボタン」タップ時
	public void OnSelectUserItemToggle(UserItemToggleType type)
	{
		// 全種別グループを隠す
		foreach (GameObject layout in itemLayoutGroup)
		{
			// All groups are hidden first so exactly one is visible afterwards; the enum value is
			// used directly as the index into itemLayoutGroup.
			layout.SetActive(false);
		}

		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);

		// 選択中の種別グループを表示する
		itemLayoutGroup[(int)type].SetActive(true);
	}
}
