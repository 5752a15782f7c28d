/*
 * Item book version of the user item list: it opens with no quest context, and selecting an item
 * opens the standard item detail popup.
 */
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemBookUserItemListPopupController : UserItemListPopupController {
    /* methods */
    public void ShowUserItemListPopup()
    {
        CreateListAndShow();
    }

    /* events */
    public override void OnSelectedItem(int itemId, int itemAmount)
    {
        base.OnSelectedItem(itemId, itemAmount);
        popupController.ShowItemDetailPopup(selectedItemId);
    }
}
