/*
 * Shows one inventory slot for an item id: if user data has the item, it shows the icon and the
 * owned amount; otherwise it shows a question mark and disables the button. A click passes the id
 * and amount saved by the last SetItemInfo call up to the row.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class UserItemListElementController : MonoBehaviour
{
    public UserItemListRowController rowController;
    public GameObject itemIconObject;
    public GameObject questionMark;
    public Image itemIcon;
    public Text itemAmountText;
    public Button button;

    private int itemId;
    private int itemAmount;

    /// <summary>
    /// The amount text uses this color only when the owned amount is exactly zero; any other amount
    /// uses the default color below.
    /// </summary>
    private readonly Color ITEM_AMOUNT_ZERO_COLOR = new Color(0.88235295f, 0.28235295f, 0.39215687f, 1.0f);
    private readonly Color ITEM_AMOUNT_DEFAULT_COLOR = new Color(0.96862745f, 0.9019608f, 0.8627451f, 1.0f);

    public void SetItemInfo(int id)
    {
        itemId = id;

        bool isItemIdExist = UserDataManager.Instance.ExistItemData(itemId);
        itemIconObject.SetActive(isItemIdExist);
        questionMark.SetActive(!isItemIdExist);
        button.interactable = isItemIdExist;
        // The amount is read only when the item exists. For a missing item, itemAmount keeps its
        // earlier value, and the button is non-interactable.
        if (isItemIdExist)
        {
            itemIcon.sprite = MasterDataManager.Instance.GetItemSprite(itemId);
            itemAmount = UserDataManager.Instance.GetItemAmount(itemId);
            SetItemAmount();
        }
    }

    private void SetItemAmount()
    {
        itemAmountText.text = itemAmount.ToString();
        itemAmountText.color = itemAmount == 0 ? ITEM_AMOUNT_ZERO_COLOR : ITEM_AMOUNT_DEFAULT_COLOR;
    }

    public void OnClick()
    {
        // Sends the values saved in the last SetItemInfo call, not values read again from user
        // data.
        rowController.OnClickUserItem(itemId, itemAmount);
    }
}
