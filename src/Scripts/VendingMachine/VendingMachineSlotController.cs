/*
 * Represents one vending machine slot. SetSlotInfo looks up the user's cost data for the item
 * along with its sprite, and treats null cost data as sold out, toggling the purchase and sold-out
 * backgrounds and buttons as pairs. SetSoldOut forces that sold-out state later. A click passes
 * the slot itself to the popup registered in SetSlotInfo, which can then read itemId and costData
 * from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class VendingMachineSlotController : MonoBehaviour
{
    /// <summary>アイテムID</summary>
    [HideInInspector]
    public int itemId;

    /// <summary>自販機から販売しているアイテム情報</summary>
    [HideInInspector]
    public UserVendingMachineCostData costData;

    /// <summary>アイテムアイコン</summary>
    public Image itemIcon;

    /// <summary>購入するアイテムの背景</summary>
    public GameObject purchaseItemBg;

    /// <summary>在庫が無いアイテムの背景</summary>
    public GameObject soldOutItemBg;

    /// <summary>購入するアイテム送るボタン</summary>
    public GameObject purchaseButton;

    /// <summary>在庫が無いアイテムボタン</summary>
    public GameObject soldOutButton;

    /// <summary>自販機メニュー画面ポップアップ</summary>
    private VendingMachineMenuPopupController popupController;

    /// <summary>
    /// アイテム表示
    /// </summary>
    /// <param name="id">アイテムID</param>
    /// <param name="popup">自販機メニュー画面ポップアップ</param>
    public void SetSlotInfo(int id, VendingMachineMenuPopupController popup)
    {
        // 自販機スロットの情報セット
        this.itemId = id;
        // Null here means nothing is on sale for this item, and the four SetActive calls below all
        // read this one value.
        costData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserVendingMachineCostData(this.itemId);
        itemIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(this.itemId);

        // 背景、ボタン表示設定
        purchaseItemBg.SetActive(costData != null);
        // Each pair is set to opposite values, so exactly one background and one button end up
        // active.
        purchaseButton.SetActive(costData != null);
        soldOutItemBg.SetActive(costData == null);
        soldOutButton.SetActive(costData == null);

        // ポップアップ登録
        popupController = popup;
    }

    /// <summary>
    /// 売り切れ設定
    /// </summary>
    public void SetSoldOut()
    {
        // Clearing costData together with the UI keeps the slot's data consistent with the
        // sold-out look, just as if SetSlotInfo had found no cost data.
        costData = null;
        soldOutItemBg.SetActive(true);
        soldOutButton.SetActive(true);
        purchaseItemBg.SetActive(false);
        purchaseButton.SetActive(false);
    }

    /// <summary>
    /// 押下時の処理
    /// </summary>
    public void OnClickSlot()
    {
        // 効果音再生
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);

        // 購入ポップアップ表示
        popupController.OnClickPurchase(this);
    }
}
