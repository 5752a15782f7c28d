/*
 * Item selection popup for development quests. ShowUserItemListPopup stores the quest and an
 * outcome callback, and the base class builds the list. Selecting an item opens a detail panel.
 * Giving then deducts the requested amount of the selected item, saves, reports success only when
 * the chosen id matches the requested id, and hides both panels. detailTweener guards the detail
 * panel's animations in the same way as the city popup's tweener.
 */
using System;
using DG.Tweening;
using UniFramework.Extension;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CityQuestUserItemListPopupController : UserItemListPopupController {
    /* objects */
    public GameObject detailObject;
    /* UIs */
    public Transform detailPanel;
    public ItemDetailUIGroup detailGroup;
    /* others */
    private Tween detailTweener;
    private UserCityQuestData questData;
    /// <summary>
    /// Receives true only when the chosen item id equals the quest's requested item id.
    /// </summary>
    private Action<bool> onPositive;
    
    /* methods */
    private void InitDetailTweener()
    {
        detailTweener.Kill();
        detailTweener = null;
    }

    public void ShowUserItemListPopup(UserCityQuestData data, Action<bool> onPositiveCallback)
    {
        questData = data;
        onPositive = onPositiveCallback;

        CreateListAndShow();
    }
    
    private void ShowDetailPanel()
    {
        if (detailTweener != null && detailTweener.IsPlaying())
        {
            return;
        }
		
        detailObject.SetActive(true);
        detailTweener = detailPanel.DOScale(Vector2.one, 0.1f)
                                   .SetEase(Ease.Linear)
                                   .OnStart(() =>
											{
                                                // Reads the selectedItemId that base OnSelectedItem
                                                // set just before ShowDetailPanel was called.
                                                detailGroup.SetItemDetailInfo(selectedItemId);
                                                detailPanel.gameObject.SetActive(true);
											})
                                   .OnComplete(() =>
                                               {
                                                   InitDetailTweener();
                                               });
    }
    
    private void HideDetailPanel()
    {
        if (detailTweener != null && detailTweener.IsPlaying())
        {
            return;
        }
        
        detailTweener = detailPanel.DOScale(Vector2.zero, 0.1f)
								   .SetEase(Ease.Linear)
								   .OnComplete(() =>
                                              {
                                                  InitDetailTweener();
                                                  detailPanel.gameObject.SetActive(false);
                                                  detailObject.SetActive(false);
                                              });
    }
    
    
    /* events */
    public override void OnSelectedItem(int itemId, int itemAmount)
    {
        // The base call runs first so that selectedItemId and selectedItemAmount are set before
        // the detail panel reads them.
        base.OnSelectedItem(itemId, itemAmount);
        ShowDetailPanel();
    }

    public void OnClickGiveItem()
    {
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);

        // 所持数が足りない場合は警告
        if (questData.itemAmount > selectedItemAmount)
        {
            popupController.ShowCommonReportPopup(CommonMessageType.LackOfItem, null);
            return;
        }
        
        // 所持アイテムからクエストで依頼されているアイテムを消費する
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(selectedItemId, -questData.itemAmount);
        // User Dataを更新
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
        
        bool clear = selectedItemId == questData.itemId;
        if (onPositive != null)
        {
            onPositive(clear);
        }
        HideDetailPanel();
        HideListPanel();
    }
    
    // 商品選択肢：キャンセルボタン
    public void OnClickCancel()
    {
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

        HideDetailPanel();
    }
}

/// <summary>
/// Fills the detail panel's icon, name and description from the master data for one item id.
/// </summary>
[System.Serializable]
public class ItemDetailUIGroup {
    public Image itemIcon;
    public Text itemName;
    public Text itemDetail;
    
    public void SetItemDetailInfo(int itemId)
    {
        ItemData item = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(itemId);
        
        itemIcon.sprite = item.sprite;
        itemName.text = item.name;
        itemDetail.text = item.explain;
    }
}
