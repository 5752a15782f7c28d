/*
 * Shows a bomb picker filled from master data. ShowPopup writes each bomb's sprite, owned amount
 * and blast area into the slot with the same index, and records the bomb ids in that order so
 * OnClickItem can map a button index back to an id. A negative index reports a cancel. An owned
 * bomb is passed to the callback. A bomb with zero stock opens a shortage notice while the picker
 * stays up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UniFramework.Generic;

public class BombSelectPopupController : ScenePopupController
{
    [SerializeField]
    public Image[] itemIconImages;
    [SerializeField]
    public Text[] itemAmountTexts;
    [SerializeField]
    public Text[] itemAreaTexts;
    [SerializeField]
    public Text message;

    [SerializeField]
    public PopupController popupController;

    System.Action<int> onSelect;
    readonly string BOMB_AREA_FORMAT = "{0}x{1}";

    /// <summary>
    /// Bomb ids in slot order. ShowPopup clears and rebuilds the list each time so indexes match
    /// the slots currently shown.
    /// </summary>
    List<int> idList = new List<int>();

    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    /// <param name="onSelectCallback">爆弾選択時に行うアクション</param>
    public void ShowPopup(System.Action<int> onSelectCallback)
    {
        onSelect = onSelectCallback;
        message.text = "使用する爆弾を選択してください。";
        idList.Clear();
        ItemData[] bombArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetBombArray();
        for (int i = 0; i < bombArray.Length; i++)
        {
            int bombId = bombArray[i].id;
            itemIconImages[i].sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(bombId);
            itemAmountTexts[i].text = SingletonMonoBehaviour<UserDataManager>.Instance.GetItemAmount(bombId).ToString();
            int[] area = SingletonMonoBehaviour<MasterDataManager>.Instance.GetBombArea(bombId);
            if (area != null)
            {
                // For an area of {3, 5} this shows "3x5".
                itemAreaTexts[i].text = string.Format(BOMB_AREA_FORMAT, area[0], area[1]);
            }
            idList.Add(bombId);
        }
        SwitchPopupAppearance();
    }

    public void OnClickItem(int buttonIndex)
    {
        if (onSelect != null)
        {
            if (buttonIndex < 0)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);
                onSelect(buttonIndex);
            }
            else
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
                int bombId = idList[buttonIndex];
                // Returning here skips SwitchPopupAppearance below, so the picker is left as it is
                // behind the shortage notice.
                if (SingletonMonoBehaviour<UserDataManager>.Instance.GetItemAmount(bombId) == 0)
                {
                    popupController.ShowCommonReportPopup(CommonMessageType.LackOfItem);
                    return;
                }
                onSelect(bombId);
            }
        }
        SwitchPopupAppearance();
    }
}
