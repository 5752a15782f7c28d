/*
 * Runs the vending machine menu popup. It fills each slot from the configured item list, opens
 * with a scale tween, and routes a purchase through a confirmation popup before granting the item,
 * paying the cost, removing the bought offer, saving and closing. After a purchase close, the
 * owner tile, the bought id and ShowGetItemPopup go to the purchase handler. ShowGetItemPopup
 * opens the get-item popup for that id with an amount of 1 and passes Show as its final callback
 * argument. A normal close reports the owner tile and whether every offer is sold out.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniFramework.Generic;

public class VendingMachineMenuPopupController : MonoBehaviour
{
	// ポップアップパネル
	public Transform panel;

	// 商品リスト
	public VendingMachineSlotController[] itemSlotArray;

	// ポップアップコントローラ
	public PopupController popupController;

	// アイテム購入ポップアップコントローラ
	public VendingMachineItemPurchasePopupController purchasePopupController;

	// 自オーナーオブジェクト
	private BaseObjectTileController ownerObject;

	// 購入するときのコールバック
	private System.Action<BaseObjectTileController, System.Action<int>, int> onPurchase;

	// ポップアップ終了コールバック
	private System.Action<BaseObjectTileController, bool> onClose;

	// 商品が全て売り切れたかどうか
	private bool allSoldOut;

	// ポップアップ表示トゥイーン情報
	private Tween tweener;

	// 自販機メニューポップアップ情報設定
	public void ShowVendingMachineMenuPopup(BaseObjectTileController vendingMachineTile, System.Action<BaseObjectTileController, System.Action<int>, int> onPurchaseCallback, System.Action<BaseObjectTileController, bool> onCloseCallback)
	{
		// Reset on each showing; it becomes true only after a purchase leaves the user's offer
		// list empty.
		allSoldOut = false;

		// オーナー情報と購入・終了コールバックを保持
		ownerObject = vendingMachineTile;
		onPurchase = onPurchaseCallback;
		onClose = onCloseCallback;

		// アイテムスロット設定
		for (int i = 0; i < GameSettings.VENDING_MACHINE_ITEM_ARRAY.Length; i++)
		{
			// Slots are filled by position from the configured array, so itemSlotArray needs at
			// least as many entries; each slot receives this controller.
			itemSlotArray[i].SetSlotInfo(GameSettings.VENDING_MACHINE_ITEM_ARRAY[i], this);
		}

		// 自販機のポップアップを開く
		Show();
	}

	/// <summary>
	/// ポップアップを開く
	/// </summary>
	private void Show()
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		gameObject.SetActive(true);

		tweener =
			panel.DOScale(Vector2.one, 0.1f).
			SetEase(Ease.InCirc).
			OnStart(() =>
			{
				panel.gameObject.SetActive(true);
			}).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();
			});
	}

	/// <summary>
	/// アイテム獲得ポップアップを開く
	/// </summary>
	private void ShowGetItemPopup(int selectedItemId)
	{
		// アイテム獲得ポップアップを開く
		popupController.ShowGetItemPopup(new int[] { selectedItemId }, new int[] { 1 }, null, Show);
	}

	/// <summary>
	/// ポップアップを隠して購入処理を行う
	/// </summary>
	/// <param name="selectedSlotItemId">選択されたスロットのアイテムID</param>
	private void HideAndPurchase(int selectedSlotItemId)
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		tweener =
			panel.DOScale(Vector2.zero, 0.1f).
			SetEase(Ease.InCirc).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();

				// 購入コールバック呼び出し
				if (onPurchase != null)
				{
					// The purchase handler is called before the panel and the root object are
					// deactivated.
					onPurchase(ownerObject, ShowGetItemPopup, selectedSlotItemId);
				}

				panel.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
	}

	/// <summary>
	/// ポップアップを隠して閉じる
	/// </summary>
	private void HideAndClose()
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		tweener =
			panel.DOScale(Vector2.zero, 0.1f).
			SetEase(Ease.InCirc).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();

				// 終了コールバック呼び出し
				if (onClose != null)
				{
					// allSoldOut tells the close handler whether the last offer was bought during
					// this showing.
					onClose(ownerObject, allSoldOut);
				}

				panel.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
	}

	/// <summary>
	/// ポップアップ表示トゥイーン情報初期化
	/// </summary>
	private void InitTweener()
	{
		tweener.Kill();
		tweener = null;
	}

	/// <summary>
	/// 購入ボタンが押された時の毎回のコールバック
	/// </summary>
	/// <param name="slot">選択されたスロット</param>
	public void OnClickPurchase(VendingMachineSlotController slot)
	{
		// 購入ポップアップを開く
		purchasePopupController.ShowPopup(slot, OnPurchase);
	}

	/// <summary>
	/// 閉じるボタンタップ時
	/// </summary>
	public void OnClickClose()
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

		HideAndClose();
	}

	/// <summary>
	/// 商品の入手処理
	/// </summary>
	/// <param name="selectedSlot">選択されたスロット</param>
	private void OnPurchase(VendingMachineSlotController selectedSlot)
	{
		// 念のためスロットに商品がない場合は通過
		if (selectedSlot.costData == null)
		{
			// A slot without cost data has nothing to sell, so nothing is granted or paid and the
			// popup stays open.
			return;
		}

		// アイテムを得る
		SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(selectedSlot.itemId, 1);
		// コストを支払う
		SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(selectedSlot.costData.costItemId, -selectedSlot.costData.costItemAmount);
		// 購入済みの商品を削除し、更新する
		SingletonMonoBehaviour<UserDataManager>.Instance.GetUserVendingMachineData().costDataList.Remove(selectedSlot.costData);

		// userDataを保存
		SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

		// 商品リストの数を確認し、もし0なら売り切れ表示をしておく
		allSoldOut = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserVendingMachineData().costDataList.Count == 0;

		// 当該スロットのみ売り切れにする
		selectedSlot.SetSoldOut();

		// By this point the item has been added and its cost subtracted (a cost of 3 is passed as
		// -3). The offer has been removed from the user's list, the data saved, and the slot
		// marked sold out. Closing now hands the bought id to the purchase callback.
		HideAndPurchase(selectedSlot.itemId);
	}
}
