/*
 * Lists items found in a treasure chest with a single OK button, and tapping an item opens its
 * detail view. The dimming behind the popup appears 0.7 s after it is shown. Closing runs the
 * caller's callback, hides the item slots and clears the dimming again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using UniFramework.Generic;

public class TreasureItemPopupController : ScenePopupController
{
    [SerializeField]
    public GameObject[] itemObjects;
    [SerializeField]
    public Image[] itemIconImages;
    [SerializeField]
    public Text[] itemAmountTexts;
    [SerializeField]
    public Text message;
    [SerializeField]
    public Text closeButton;

    [SerializeField]
    public PopupController popupController;

    int[] itemIds;
    System.Action onClose;
    /// <summary>
    /// Half-transparent black for the background Image on this object; invisible is fully
    /// transparent.
    /// </summary>
    readonly Color visible = new Color(0, 0, 0, 0.5f);
    readonly Color invisible = Vector4.zero;
    public void ShowPopup(int[] itemIdArray, int[] itemAmountArray, System.Action onCloseCallback)
    {
        itemIds = itemIdArray;
        onClose = onCloseCallback;
        message.text = "宝箱から次のアイテムを\n入手しました";
        closeButton.text = "OK";
        // There is one slot per item id, so the slot arrays must be at least as long as
        // itemIdArray.
        for (int i = 0; i < itemIds.Length; i++)
        {
            itemObjects[i].SetActive(true);
            itemIconImages[i].sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemIds[i]);
            itemAmountTexts[i].text = itemAmountArray[i].ToString();
        }

        ShowSingleButtonPopup(null, OnClose, 0.7f);
        // Uses the same 0.7 s figure passed to ShowSingleButtonPopup, so the dimming and the
        // notification sound come after that delay.
        Invoke("SetInterrupterAlpha", 0.7f);
    }

    // インタラプターを少し後に出したいので、コルーチンを使わずに対応…
    void SetInterrupterAlpha()
    {
        // CancelInvoke with no name stops every pending Invoke on this component, not only this
        // one.
        CancelInvoke();
        GetComponent<Image>().color = visible;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Notification);
    }

    void OnClose()
    {
        if (onClose != null)
        {
            onClose();
        }
        foreach (var obj in itemObjects)
        {
            obj.SetActive(false);
        }
        GetComponent<Image>().color = invisible;
    }

    public void OnClickItem(int buttonIndex)
    {
        if (itemIds == null || itemIds.Length == 0)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        popupController.ShowItemDetailPopup(itemIds[buttonIndex]);
    }
}
