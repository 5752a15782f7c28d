/*
 * Shows one map's entry in the map select popup: whether it can be chosen, its image, name, New,
 * cleared and current-map marks, plus one line of either exploration progress or facility counts.
 * The entry reads user data and master data each time SetMapInformation runs. OnEnable refreshes
 * it with the last chosen information type and updates the vending machine effect. When a vending
 * machine is on this open map, the effect blinks by having each fade's end callback start the
 * opposite fade.
 */
using System.Linq;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マップ選択メニューのマップ情報（1マップ分）
/// </summary>
public class MapInformationController : MonoBehaviour
{
    /// <summary>マップID</summary>
    public int mapId;

    /// <summary>マップ選択メニューポップアップ</summary>
    public MapSelectMenuPopupController popupController;

    /// <summary>マップ選択ボタン</summary>
    public Button button;

    /// <summary>マップ画像</summary>
    public Image mapImage;

    /// <summary>マップ名テキスト</summary>
    public Text mapNameText;

    /// <summary>情報テキスト</summary>
    public Text informationText;

    /// <summary>New表示</summary>
    public GameObject newMark;

    /// <summary>クリア表示</summary>
    public GameObject clearMark;

    /// <summary>探索中のマップ表示</summary>
    public GameObject currentMark;

    /// <summary>自動販売機出現エフェクト</summary>
    public FadeImageAnimationController effectController;

    /// <summary>表示中の情報の種類</summary>
    private MapInformationType informationType = MapInformationType.Progress;

    /// <summary>
    /// Shown in place of the real name while the map is not open.
    /// </summary>
    private readonly string CLOSED_MAP_NAME = "？？？";
    private readonly string PROGRESS_FORMAT = "探索率 {0}%";
    private readonly string FACILITY_FORMAT = "都市 {0}  遺跡 {1}  生産 {2}";

    /// <summary>
    /// ポップアップ表示時に最新の情報にする
    /// </summary>
    private void OnEnable()
    {
        // Reuses the stored type, so the entry keeps showing the last chosen kind of information
        // when the popup opens again.
        SetMapInformation(informationType);
        CheckVendingMachineCondition();
    }

    /// <summary>
    /// マップ情報を表示する
    /// </summary>
    /// <param name="type">表示する情報の種類</param>
    public void SetMapInformation(MapInformationType type)
    {
        // Stored before any early return, so a later OnEnable shows the same kind even for a map
        // that was closed at the time.
        informationType = type;

        var userDataManager = SingletonMonoBehaviour<UserDataManager>.Instance;
        // A map counts as open only when the user data has an entry for it.
        bool isOpen = userDataManager.ExistUserMapData(mapId);

        button.interactable = isOpen;
        mapImage.sprite = isOpen ? popupController.GetOpenMapSprite(mapId) : popupController.GetCloseMapSprite(mapId);
        mapNameText.text = isOpen ? SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapName(mapId) : CLOSED_MAP_NAME;
        // The three marks come straight from user data and are set whether or not the map is open.
        newMark.SetActive(userDataManager.IsNewMap(mapId));
        clearMark.SetActive(userDataManager.IsClearedMap(mapId));
        currentMark.SetActive(userDataManager.GetCurrentMapId() == mapId);

        // 開放されていないマップの情報は出さない
        informationText.gameObject.SetActive(isOpen);
        // For a closed map the information text keeps its old contents, but it is hidden.
        if (!isOpen)
        {
            return;
        }

        switch (type)
        {
            case MapInformationType.Progress:
                var totalRubbleCount = SingletonMonoBehaviour<MasterDataManager>.Instance.GetTotalRubbleCount(mapId);
                var breakRubbleCount = userDataManager.GetBreakRubbleCount(mapId);
                // Floored, so 37 of 120 rubble gives 3700 / 120 = 30.83 and shows "探索率 30%"; 100%
                // appears only when every rubble piece is broken.
                informationText.text = string.Format(PROGRESS_FORMAT, Mathf.FloorToInt(breakRubbleCount * 100f / totalRubbleCount));
                break;
            case MapInformationType.Facility:
                var masterDataManager = SingletonMonoBehaviour<MasterDataManager>.Instance;
                // Cities and products count only once they have appeared, while every user ruin
                // record on this map counts.
                var cityCount = userDataManager.GetUserCityDataList().Count(o => o.alreadyAppear && masterDataManager.GetMapIdByCityId(o.cityId) == mapId);
                var ruinCount = userDataManager.GetUserRuinDataList().Count(o => masterDataManager.GetMapIdByRuinId(o.ruinId) == mapId);
                var productCount = userDataManager.GetUserProductDataList().Count(o => o.alreadyAppear && masterDataManager.GetMapIdByProductId(o.productId) == mapId);
                informationText.text = string.Format(FACILITY_FORMAT, cityCount, ruinCount, productCount);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 自動販売機がこのマップに出現しているかを調べ、出現エフェクトを切り替える
    /// </summary>
    public void CheckVendingMachineCondition()
    {
        var userDataManager = SingletonMonoBehaviour<UserDataManager>.Instance;
        var vendingMachineData = userDataManager.GetUserVendingMachineData();
        bool appear = vendingMachineData.alreadyAppear
            && vendingMachineData.currentMap == mapId
            && userDataManager.ExistUserMapData(mapId);

        // Leaves the effect alone when it is already in the wanted state, so reopening the popup
        // does not restart a running blink.
        if (appear == effectController.gameObject.activeSelf)
        {
            return;
        }

        effectController.gameObject.SetActive(appear);
        if (appear)
        {
            // The first fade runs from alpha 0 to 1 over 0.5 seconds, and its end callback chains
            // the next fade.
            effectController.StartAnimation(0f, 1f, 0.5f, OnStopEffectAnimation);
        }
        else
        {
            effectController.StopAnimation();
        }
    }

    /// <summary>
    /// 出現エフェクトのフェードが終わったら、逆向きにフェードさせて点滅させる
    /// </summary>
    private void OnStopEffectAnimation()
    {
        // The direction comes from the image's current alpha: at 0 or below it fades in again,
        // otherwise it fades out, so the effect keeps blinking every 0.5 seconds.
        if (effectController.fadeTargetImage.color.a <= 0f)
        {
            effectController.StartAnimation(0f, 1f, 0.5f, OnStopEffectAnimation);
        }
        else
        {
            effectController.StartAnimation(1f, 0f, 0.5f, OnStopEffectAnimation);
        }
    }
}
