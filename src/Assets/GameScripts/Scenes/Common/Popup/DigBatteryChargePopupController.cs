/*
 * Asks the player to confirm using one battery pack to fill the battery, showing the pack's icon
 * and name taken from master data.
 */
using UnityEngine;
using UnityEngine.UI;

using UniFramework.Generic;

public class DigBatteryChargePopupController : ScenePopupController
{
    [SerializeField]
    public Text confirmMessage;
    [SerializeField]
    public Image itemIcon;
    [SerializeField]
    public Text itemMessage;
    [SerializeField]
    public Text positiveButton;
    [SerializeField]
    public Text negativeButton;

    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    /// <param name="onCharge">アイテム使用時に行うアクション</param>
    public void ShowPopup(System.Action onCharge)
    {
        confirmMessage.text = "次のアイテムを使用して\nバッテリーをMAXにします。\nよろしいですか？";
        ItemData battery = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(GameSettings.BATTERY_PACK_ID);
        itemIcon.sprite = battery.sprite;
        itemMessage.text = battery.name + "  x1";
        positiveButton.text = "OK";
        negativeButton.text = "キャンセル";
        // onCharge runs only once the popup has closed after a positive click. Cancelling closes
        // the popup with no callback.
        ShowSelectionPopup(null, onCharge, null, null);
    }
}
