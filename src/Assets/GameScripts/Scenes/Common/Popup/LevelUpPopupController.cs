/*
 * Level-up dialog with its own scale animation instead of the shared popup base. ShowLevelUpPopup
 * fills in the new level, the old and new maximum battery and up to two rewards. Show then grows
 * the panel to full size in 0.1 s. OnClickClose shrinks it back, and only when that shrink
 * finishes are the reward slots hidden, the close callback run and both objects turned off. While
 * either animation plays, further Show or Hide calls are dropped rather than queued.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using UniFramework.Generic;

public class LevelUpPopupController : MonoBehaviour
{
    [SerializeField]
    public Transform panel;
    [SerializeField]
    public Text congratulationsText;
    [SerializeField]
    public Text currentLevelText;
    [SerializeField]
    public Text batteryIncreaseText;
    [SerializeField]
    public Text batteryOldMaxValue;
    [SerializeField]
    public Text batteryCurrentMaxValue;
    [SerializeField]
    public Text batteryFullChargedText;
    [SerializeField]
    public Text rewardText;
    [SerializeField]
    public Text rewardEmptyText;
    [SerializeField]
    public GameObject[] rewardObjects;
    [SerializeField]
    public Image[] rewardIconImages;
    [SerializeField]
    public Text[] rewardAmountTexts;
    [SerializeField]
    public Text confirmButtonText;

    [SerializeField]
    public PopupController popupController;

    /// <summary>
    /// The running scale animation, or null once it has finished. Show and Hide test it to ignore
    /// calls mid-animation.
    /// </summary>
    Tweener panelTween;

    /// <summary>
    /// Kept whole, even past the two shown slots, so OnClickRewardItem can look up the tapped id.
    /// </summary>
    int[] rewardItemArray;


    System.Action onClose;

    readonly string CURRENT_LEVEL_FORMAT = "レベル「{0}」になりました";

    public void ShowLevelUpPopup(int[] rewardItemArray, int[] rewardAmountArray, int oldBatteryValue, System.Action onCloseCallback)
    {
        onClose = onCloseCallback;
        congratulationsText.text = "おめでとうございます！！";
        currentLevelText.text = string.Format(CURRENT_LEVEL_FORMAT, SingletonMonoBehaviour<UserDataManager>.Instance.GetLevel());
        batteryIncreaseText.text = "バッテリー容量";
        // The old maximum comes from the caller, while the new one beside it is read from user
        // data.
        batteryOldMaxValue.text = oldBatteryValue.ToString();
        batteryCurrentMaxValue.text = SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery().ToString();
        batteryFullChargedText.text = "バッテリー全回復！";
        rewardText.text = "アイテム獲得";
        confirmButtonText.text = "OK";

        CreateRewardList(rewardItemArray, rewardAmountArray);

        Show();
    }

    void InitTween()
    {
        // Kills the finished tween and clears the field, so the IsPlaying guards see no animation.
        panelTween.Kill();
        panelTween = null;
    }

    void Show()
    {
        // tweenが再生中なら処理しない
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        // The root is activated before the tween runs; the panel itself is switched on when the
        // tween starts.
        gameObject.SetActive(true);
        panelTween = panel
            .DOScale(Vector2.one, 0.1f)
            .SetEase(Ease.Linear)
            .OnStart(() =>
            {
                panel.gameObject.SetActive(true);
            })
            .OnComplete(() =>
            {
                InitTween();
            });
    }

    void Hide()
    {
        // tweenが再生中なら処理しない
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        panelTween = panel
            .DOScale(Vector2.zero, 0.1f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                InitTween();
                // Slots are reset here so a later level-up with fewer rewards doesn't show entries
                // left over from this one.
                foreach (var obj in rewardObjects)
                {
                    obj.SetActive(false);
                }
                if (onClose != null)
                {
                    onClose();
                }
                panel.gameObject.SetActive(false);
                gameObject.SetActive(false);
            });
    }

    void CreateRewardList(int[] itemArray, int[] amountArray)
    {
        rewardItemArray = itemArray;
        if (rewardItemArray != null && rewardItemArray.Length > 0)
        {
            rewardEmptyText.gameObject.SetActive(false);
            for (int i = 0; i < itemArray.Length; i++)
            {
                // Only two reward slots are filled. With three items, the third is stored but not
                // shown.
                if (i == 2)
                {
                    break;
                }
                rewardObjects[i].SetActive(true);
                rewardIconImages[i].sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemArray[i]);
                rewardAmountTexts[i].text = amountArray[i].ToString();
            }
        }
        else
        {
            rewardEmptyText.text = "なし";
            rewardEmptyText.gameObject.SetActive(true);
        }
    }

    public void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        Hide();
    }

    public void OnClickRewardItem(int buttonIndex)
    {
        // buttonIndex is used directly as the index into the stored reward ids.
        if (rewardItemArray == null || rewardItemArray.Length == 0)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        popupController.ShowItemDetailPopup(rewardItemArray[buttonIndex]);
    }
}
