/*
 * Represents a row of result slots: SetItemInfo activates and fills one element per id, in list
 * order, and element clicks pass through OnClickItem to the result popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Generic;

public class ItemCreateResultRowController : MonoBehaviour
{
    /// <summary>アイテム製作結果ポップアップ</summary>
    [HideInInspector]
    public ItemCreateResultPopupController popupController;

    /// <summary>表示要素</summary>
    public ItemCreateResultElementController[] elements;

    /// <summary>
    /// アイテム情報表示
    /// </summary>
    /// <param name="itemIdList">アイテムID一覧</param>
    public void SetItemInfo(List<int> itemIdList)
    {
        // The list must not hold more ids than the elements array has slots; elements past the
        // list's count are not touched, so they keep their earlier state.
        for (int i = 0; i < itemIdList.Count; i++)
        {
            elements[i].gameObject.SetActive(true);
            elements[i].SetItemInfo(itemIdList[i]);
        }
    }

    /// <summary>
    /// アイテム押下時の処理
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    public void OnClickItem(int itemId)
    {
        // popupController is hidden in the Inspector and assigned from code; until it is set, a
        // click plays no sound and does nothing.
        if (popupController != null)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            popupController.OnSelectedItem(itemId);
        }
    }
}
