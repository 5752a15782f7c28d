/*
 * Shows the low-battery popup, which offers to use one battery pack, fills its texts from master
 * data and the estimated battery need, and then opens through the base class's selection flow.
 * ShowPopup keeps the GameUIController it is given. After this popup finishes closing, the ad
 * button uses it to open the reward-ad popup.
 */
using UnityEngine;
using UnityEngine.UI;

using UniFramework.Generic;

public class BatteryRecoverPopupController : ScenePopupController
{
    [SerializeField]
    public Text message1;
    [SerializeField]
    public Text message2;
    [SerializeField]
    public Text message3;
    [SerializeField]
    public Text buttonPositive;
    [SerializeField]
    public Text buttonNegative;

    [SerializeField]
    public GameObject adButton;
    [SerializeField]
    public Text adButtonText;

    GameUIController uiCon;
    readonly string MESSAGE1_FORMAT = "<size=32>バッテリーが不足しています。</size>\n\n<color=#FDAAED>{0}x1</color>を使用して\n充電しますか？";
    readonly string MESSAGE3_FORMAT = "必要なバッテリー：<color=#FDAAED>{0}</color>";
    
    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    /// <param name="batteryValue">必要な見積もりバッテリー容量</param>
    /// <param name="onRecover">回復時に行うアクション</param>
    /// <param name="uiController"></param>
    public void ShowPopup(int batteryValue, System.Action onRecover, GameUIController uiController)
    {
        // Kept for ShowRewardAdPopup, which runs later from the close callback, so ShowPopup must
        // run before the ad button is clicked.
        uiCon = uiController;
        message1.text = string.Format(MESSAGE1_FORMAT, SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(GameSettings.BATTERY_PACK_ID));
        message2.text = "（1個で50回復します）";
        message3.text = string.Format(MESSAGE3_FORMAT, batteryValue);
        buttonPositive.text = "充電する";
        buttonNegative.text = "戻る";
        adButtonText.text = "広告を見て" + SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(GameSettings.BATTERY_PACK_ID) + "を入手";
        // Hidden by default, so the button stays off whenever the scene controller is not a
        // MainSceneController.
        adButton.SetActive(false);
        var con = uiController.sceneController as MainSceneController;
        if (con != null)
        {
            adButton.SetActive(con.CheckAdButtonVisibleCondition() && SingletonMonoBehaviour<CoolTimeManager>.Instance.AdEnable);
        }
        // onRecover is the complete-positive callback, so it runs only after a positive click and
        // only once the close animation has ended.
        ShowSelectionPopup(null, onRecover, null, null);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Error);
    }

    public void OnClickWatchAd()
    {
        OnClickCloseWithCallback(ShowRewardAdPopup);
    }

    void ShowRewardAdPopup()
    {
        uiCon.ShowRewardAdPopup();
    }
}
