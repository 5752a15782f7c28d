/*
 * Offers a battery pack for watching a rewarded video. On a positive click it hands the caller's
 * reward, close and failure callbacks to AdManager unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using UniFramework.Generic;

public class RewardAdPopupController : ScenePopupController
{
    [SerializeField]
    public Text titleText;
    [SerializeField]
    public Image itemIcon;
    [SerializeField]
    public Text itemAmount;
    [SerializeField]
    public Text watchButtonText;
    [SerializeField]
    public Text cancelButtonText;

    [SerializeField]
    public PopupController popupController;

    [SerializeField]
    public GameObject loadingIndicator;

    System.Action<int, int> onGetReward;
    System.Action onCloseAd;
    System.Action onFailed;

    /// <summary>
    /// The callbacks are stored rather than used here because the ad request happens later, in
    /// OnSelectWatch.
    /// </summary>
    public void ShowPopup(System.Action<int, int> onGetRewardCallback, System.Action onCloseAdCallback, System.Action onFailedCallback)
    {
        onGetReward = onGetRewardCallback;
        onCloseAd = onCloseAdCallback;
        onFailed = onFailedCallback;
        titleText.text = "広告を見てリワードをゲット！";
        itemIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(GameSettings.BATTERY_PACK_ID);
        itemAmount.text = "1";
        watchButtonText.text = "見る";
        cancelButtonText.text = "キャンセル";
        // OnSelectWatch is the start-positive callback, so the ad is requested as the close
        // animation begins rather than after it ends.
        ShowSelectionPopup(OnSelectWatch, null, null, null);
    }


    // タップしたら強制的にアイテム詳細表示しにいく
    public void OnClickItem()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        // Opens the detail popup through the separate PopupController while this popup stays open.
        popupController.ShowItemDetailPopup(GameSettings.BATTERY_PACK_ID);
    }

    void OnSelectWatch()
    {
        loadingIndicator.SetActive(true);
        SingletonMonoBehaviour<AdManager>.Instance.RequestRewardVideoAd(onGetReward, onCloseAd, onFailed);
    }
}
