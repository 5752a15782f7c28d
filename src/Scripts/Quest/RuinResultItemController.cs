/*
 * Shows one reward slot as either empty or holding an item icon, depending on whether SetItemInfo
 * or InitItemInfo ran last. itemId also records the state: 0 means empty. OnClick uses it to
 * decide whether to play a sound and open the item detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class RuinResultItemController : MonoBehaviour
{
    /// <summary>宝箱の中身が空だった場合のオブジェクト</summary>
    public GameObject emptyObject;

    /// <summary>宝箱の中に何か入っている場合のオブジェクト</summary>
    public GameObject iconObject;

    /// <summary>アイテムアイコン表示</summary>
    public Image icon;

    /// <summary>New表示</summary>
    public GameObject newMark;

    /// <summary>ポップアップ</summary>
    public PopupController popupController;

    /// <summary>アイテムID</summary>
    private int itemId;

    /// <summary>
    /// アイテム情報セット
    /// </summary>
    /// <param name="id">アイテムID</param>
    /// <param name="isNew">新規取得フラグ</param>
    public void SetItemInfo(int id, bool isNew)
    {
        // Passing id 0 still shows the icon look, but OnClick then treats the slot as empty and
        // ignores presses.
        emptyObject.SetActive(false);
        iconObject.SetActive(true);

        itemId = id;
        icon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemId);
        newMark.SetActive(isNew);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitItemInfo()
    {
        // Resetting to 0 is what makes OnClick ignore presses on this slot.
        itemId = 0;
        emptyObject.SetActive(true);
        iconObject.SetActive(false);
        icon.sprite = null;
        newMark.SetActive(false);
    }

    /// <summary>
    /// 押下時の処理
    /// </summary>
    public void OnClick()
    {
        // アイテムが無い場合は処理終了
        if (itemId == 0)
        {
            // Returning before the sound means an empty slot gives no feedback at all.
            return;
        }

        // 効果音再生処理
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);

        // アイテム詳細ポップアップ表示
        popupController.ShowItemDetailPopup(itemId);
    }
}
