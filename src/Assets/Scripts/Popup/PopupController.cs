/*
 * Keeps a stack of popup panels (common message, item detail, get item) on an overlay object and
 * scales them in and out with DOTween. Each Show method fills its panel's group and stores close
 * callbacks, then SetPopup pushes the panel and opens the top entry. OnClickClose shrinks the top
 * entry, runs the callbacks, pops it, and deactivates the overlay once the stack is empty.
 * OnClickItemDetail stacks an item detail popup over a get-item popup, and sets skipCallback so
 * that closing the detail does not fire the get-item callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniFramework.Generic;

public class PopupController : MonoBehaviour
{
	/// <summary>
	/// The enum values are used as indexes into popupArray, so the order of panels in that array
	/// has to follow this order.
	/// </summary>
	private enum PopupType
	{
		Common,
		ItemDetail,
		GetItem
	}

	public GameObject[] popupArray;

	// それぞれで固有のオブジェクト
	public CommonReportGroup commonReportGroup;
	public ItemDetailGroup itemDetailGroup;
	public GetItemGroup getItemGroup;

	// 現在表示しているポップアップのリスト状態
	private List<Transform> currentPopupList = new List<Transform>();

	// 現在表示しているポップアップリストのインデックス状態
	private int currentPopupIndex = -1;

	private Tweener tweener;

	private int[] getItemArray;

	private Action onStartClose;
	private Action onCompleteClose;
	/// <summary>
	/// Set only by ShowItemDetailPopup and cleared at the end of every close.
	/// </summary>
	private bool skipCallback;

	// 汎用報告ポップアップ
	public void ShowCommonReportPopup(CommonMessageType type, Action onStartCloseCallback = null, Action onCompleteCloseCallback = null)
	{
		commonReportGroup.message.text = GetMessageWithType(type);
		// The callback fields are shared by all popups, so a new Show call replaces any callbacks
		// stored earlier.
		onStartClose = onStartCloseCallback;
		onCompleteClose = onCompleteCloseCallback;
		// ポップアップ表示
		SetPopup(PopupType.Common);

		if (type == CommonMessageType.RetireQuest)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Failed);
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Error);
		}
	}

	// アイテム詳細ポップアップ
	public void ShowItemDetailPopup(int itemId)
	{
		itemDetailGroup.SetItemInfo(itemId);
		// Leaves the stored callbacks as they are; skipCallback stops them from firing when this
		// detail popup closes.
		skipCallback = true;

		// ポップアップ表示
		SetPopup(PopupType.ItemDetail);
	}

	// アイテム取得ポップアップ
	public void ShowGetItemPopup(int[] itemIdArray, int[] itemAmountArray, Action onStartCloseCallback = null, Action onCompleteCloseCallback = null)
	{
		getItemArray = itemIdArray;
		getItemGroup.SetInfo(itemIdArray, itemAmountArray);
		onStartClose = onStartCloseCallback;
		onCompleteClose = onCompleteCloseCallback;
		// ポップアップ表示
		SetPopup(PopupType.GetItem);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Notification);
	}

	public void ShowGetItemPopup(List<int> itemIdList, List<int> itemAmountList, Action onStartCloseCallback = null, Action onCompleteCloseCallback = null)
	{
		// The id array is kept so that OnClickItemDetail can map a button index to an item id.
		getItemArray = itemIdList.ToArray();
		getItemGroup.SetInfo(getItemArray, itemAmountList.ToArray());
		onStartClose = onStartCloseCallback;
		onCompleteClose = onCompleteCloseCallback;
		// ポップアップ表示
		SetPopup(PopupType.GetItem);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Notification);
	}

	// 表示するポップアップをリストに入れる
	private void SetPopup(PopupType type)
	{
		// A bad index or a missing array is only logged; the index is then not incremented, so the
		// list and the index stay in step.
		try
		{
			currentPopupList.Add(popupArray[(int)type].transform);
			currentPopupIndex++;
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}

		// 表示
		if (currentPopupList.Count > 0)
		{
			SwitchPopupAppearance();
		}
	}

	// 現在のポップアップの出現 / 非出現を切り替える
	private void SwitchPopupAppearance()
	{
		// While a scale tween is playing, calls are ignored: a click within the 0.1 s animation
		// does nothing, and a panel pushed during it stays at zero scale until the next call.
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		// オーバーレイ有効化
		gameObject.SetActive(true);
		// Zero scale means "closed": a new panel at (0, 0) grows to (1, 1), while an open one
		// shrinks back to zero.
		bool open = (Vector2)currentPopupList[currentPopupIndex].localScale == Vector2.zero;

		if (open)
		{
			tweener = currentPopupList[currentPopupIndex]
				.DOScale(Vector2.one, 0.1f)
				.SetEase(Ease.Linear)
				.OnStart(() =>
				{
					currentPopupList[currentPopupIndex].gameObject.SetActive(true);
				})
				.OnComplete(() =>
				{
					InitTweener();
				});
		}
		else
		{
			tweener = currentPopupList[currentPopupIndex]
				.DOScale(Vector2.zero, 0.1f)
				.SetEase(Ease.Linear)
				.OnStart(() =>
				{
					if (!skipCallback && onStartClose != null)
					{
						onStartClose();
					}
				})
				.OnComplete(() =>
				{
					// Closing a detail popup that sits over a get-item popup moves the index from
					// 1 to 0, so the overlay stays active.
					InitTweener();
					currentPopupList[currentPopupIndex].gameObject.SetActive(false);
					currentPopupList.RemoveAt(currentPopupIndex);
					currentPopupIndex--;

					// オーバーレイ無効化
					gameObject.SetActive(currentPopupIndex >= 0);
					if (!skipCallback && onCompleteClose != null)
					{
						onCompleteClose();
					}

					skipCallback = false;
				});
		}
	}

	private void InitTweener()
	{
		// Clearing the field lets the IsPlaying guard pass on the next switch.
		tweener.Kill();
		tweener = null;
	}

	private string GetMessageWithType(CommonMessageType type)
	{
		// Types with no case here produce an empty message.
		string message = string.Empty;

		switch (type)
		{
			case CommonMessageType.LackOfItem:
				message = "所持数が足りません";
				break;
			case CommonMessageType.LackOfBatteryPack:
				message = "バッテーリーパックを持っていません";
				break;
			case CommonMessageType.AlreadyCharged:
				message = "充電はすでに完了しています";
				break;
			case CommonMessageType.RetireQuest:
				message = "クエストをあきらめました";
				break;
			case CommonMessageType.LackOfMoney:
				message = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(GameSettings.MONEY_ID) + "の所持数が足りません";
				break;
			case CommonMessageType.DisablePartsCreate:
				message = "現在パーツ製作は\n利用することができません。\n\nストーリーを進めると\nアンロックされます。";
				break;
			case CommonMessageType.DisableItemCreate:
				message = "現在アイテム製作は\n利用することができません。\n\nストーリーを進めると\nアンロックされます。";
				break;
			case CommonMessageType.DisableAd:
				message = "広告情報の取得に失敗しました。";
				break;
			default:
				break;
		}
		return message;
	}

	public void OnClickClose()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
		SwitchPopupAppearance();
	}

	public void OnClickItemDetail(int buttonIndex)
	{
		if (getItemArray == null || getItemArray.Length == 0)
		{
			return;
		}

		// Ignores button indexes beyond the stored ids, such as index 3 when only 3 items exist.
		if (buttonIndex > getItemArray.Length - 1)
		{
			return;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
		ShowItemDetailPopup(getItemArray[buttonIndex]);
	}
}
