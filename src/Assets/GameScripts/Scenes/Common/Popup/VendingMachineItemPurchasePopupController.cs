/*
 * Confirmation for exchanging items at a vending machine slot. ShowPopup shows the slot's item.
 * When the slot has cost data, it also shows the cost item's name, the required amount and how
 * many the user owns. The purchase button is covered by a disabled one when the user has too few
 * or the slot is sold out. Confirming passes the remembered slot to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

using UniFramework.Generic;

public class VendingMachineItemPurchasePopupController : ScenePopupController
{
    [SerializeField]
    public Image itemIcon;
    [SerializeField]
    public Text itemNameText;
    [SerializeField]
    public Text itemDetailText;
    [SerializeField]
    public Text costText;
    [SerializeField]
    public Text possessionText;

    [SerializeField]
    public GameObject disableButton;
    [SerializeField]
    public Text disableButtonText;
    [SerializeField]
    public Text positiveButtonText;
    [SerializeField]
    public Text negativeButtonText;

    VendingMachineSlotController selectedSlot;
    System.Action<VendingMachineSlotController> onPurchase;

    readonly string COST_TEXT_FORMAT = "交換コスト：{0} x{1}";
    readonly string POSSESSION_TEXT_FORMAT = "現在所持数：{0}";

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="slot">交換対象のスロット</param>
    /// <param name="onPurchaseCallback"></param>
    public void ShowPopup(VendingMachineSlotController slot, System.Action<VendingMachineSlotController> onPurchaseCallback)
    {
        selectedSlot = slot;
        onPurchase = onPurchaseCallback;

        ItemData item = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(selectedSlot.itemId);
        // The slot and callback are already stored at this point, but no popup opens for an
        // unknown item.
        if (item == null)
        {
            return;
        }

        itemIcon.sprite = item.sprite;
        itemNameText.text = item.name;
        // Regex.Unescape turns escape sequences stored in the text, such as a backslash followed
        // by n, into real characters.
        itemDetailText.text = Regex.Unescape(item.explain);
        costText.text = possessionText.text = string.Empty;

        bool enableButton = true;
        if (selectedSlot.costData != null)
        {
            int amount = SingletonMonoBehaviour<UserDataManager>.Instance.GetItemAmount(selectedSlot.costData.costItemId);
            // With a cost of 3, owning 5 enables the button and owning 2 disables it. The zero
            // check only changes the result when the cost itself is 0.
            enableButton = amount != 0 && amount >= selectedSlot.costData.costItemAmount;
            string name = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(selectedSlot.costData.costItemId);
            costText.text = string.Format(COST_TEXT_FORMAT, name, selectedSlot.costData.costItemAmount);
            possessionText.text = string.Format(POSSESSION_TEXT_FORMAT, amount);
        }
        else
        {
            enableButton = false;
            // possessionText stays empty here because it was cleared above.
            costText.text = "現在、売り切れ中です";
        }

        disableButton.SetActive(!enableButton);
        disableButtonText.text = positiveButtonText.text = "購入";
        negativeButtonText.text = "キャンセル";
        ShowSelectionPopup(null, OnPurchase, null, null);
    }

    public void OnPurchase()
    {
        if (onPurchase != null)
        {
            onPurchase(selectedSlot);
        }
    }
}
