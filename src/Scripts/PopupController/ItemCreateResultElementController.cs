/*
 * Represents one slot in the creation result list: an owned item shows its icon with an amount,
 * and an unowned item shows a question mark with the button disabled. Clicks pass the stored item
 * id to the owning row controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class ItemCreateResultElementController : MonoBehaviour
{
    /// <summary>表示行</summary>
    public ItemCreateResultRowController rowController;

    /// <summary>アイテムオブジェクト</summary>
    public GameObject itemIconObject;

    /// <summary>疑問符</summary>
    public GameObject questionMark;

    /// <summary>アイテムアイコン</summary>
    public Image itemIcon;

    /// <summary>アイテム数テキスト</summary>
    public Text itemAmountText;

    /// <summary>ボタン</summary>
    public Button button;

    /// <summary>アイテムID</summary>
    private int itemId;

    /// <summary>アイテム数</summary>
    private int itemAmount;

    /// <summary>
    /// アイテム情報セット
    /// </summary>
    /// <param name="id">アイテムID</param>
    public void SetItemInfo(int id)
    {
        itemId = id;

        // 既に所持しているアイテムの場合はアイテム表示
        bool existItem = SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(itemId);
        itemIconObject.SetActive(existItem);
        questionMark.SetActive(!existItem);
        // Disabling the button for unowned items means OnClick can only fire for items the user
        // already has.
        button.interactable = existItem;

        if (existItem)
        {
            itemIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemId);
            // The amount label is always "1" here, whatever the user's holdings are.
            itemAmountText.text = "1";
        }
    }

    /// <summary>
    /// アイテム押下時の処理
    /// </summary>
    public void OnClick()
    {
        rowController.OnClickItem(itemId);
    }
}
