/*
 * Fills one row of slot elements from elementItemIdList, pairing each id with the element at the
 * same index. It forwards slot clicks to the popup with a button sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// アイテム表示用パネルの一行の表示制御処理
/// </summary>
public class UserItemListRowController : MonoBehaviour
{
    [HideInInspector]
    public UserItemListPopupController popupController;
    [HideInInspector]
    public List<int> elementItemIdList = new List<int>(); // 表示するアイテムデータのリスト
    public UserItemListElementController[] elements; // 表示するアイテム目録オブジェクトの配列

    /// <summary>
    /// 所有しているアイテムデータを取得し、表示する
    /// </summary>
    public void SetItemInfo()
    {
        // アイテムデータを取得し、表示する
        for (int i = 0; i < elementItemIdList.Count; i++)
        {
            // elementItemIdList must not have more entries than elements. Elements past the list's
            // count are neither activated nor deactivated here.
            elements[i].gameObject.SetActive(true);
            elements[i].SetItemInfo(elementItemIdList[i]);
        }
    }

    public void OnClickUserItem(int itemId, int itemAmount)
    {
        // With no popup assigned, a click does nothing and plays no sound.
        if(popupController != null)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive, false, false);
            popupController.OnSelectedItem(itemId, itemAmount);
        }
    }
}
