/*
 * Explains why a piece of rubble can't be cleared, either a missing part or too little drill
 * power. It then offers a two-button choice to go to the base or go back, and plays the error
 * sound. The two cases swap which block is visible: the needed part's icon and name, or the
 * required drill power line.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class DisableToCleanPopupController : ScenePopupController
{
    [SerializeField]
    public Text message1;
    [SerializeField]
    public Text message2;
    [SerializeField]
    public GameObject message3Area;
    [SerializeField]
    public Text message3;
    [SerializeField]
    public GameObject partsArea;
    [SerializeField]
    public Image partsIcon;
    [SerializeField]
    public Text partsName;
    [SerializeField]
    public Text buttonPositive;
    [SerializeField]
    public Text buttonNegative;

    readonly string MESSAGE3_POWER_FORMAT = "必要なドリルパワー：<color=#FDAAED>{0}</color>";
    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    /// <param name="rubbleData"></param>
    /// <param name="lackOfParts">必要なパーツがそろっていない場合は true</param>
    /// <param name="onGoHome">基地移動時に行うアクション</param>
    public void ShowPopup(RubbleData rubbleData, bool lackOfParts, System.Action onGoHome)
    {
        if (lackOfParts)
        {
            message3Area.SetActive(false);
            partsArea.SetActive(true);
            message1.text = "必要なパーツを持っていません。\n\n" +
                            "このゴミを掃除するためには\n" +
                            "設計図を探してパーツを製作する\n" +
                            "必要があります。";
            message2.text = "（パーツは基地で製作できます）";

            // The needed part is looked up from the rubble's type, and its icon and name come from
            // that part's item data.
            int needsPartsId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededPartsByRubbleType(rubbleData.type);
            ItemData partsData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(needsPartsId);
            partsIcon.sprite = partsData.sprite;
            partsName.text = partsData.name;
        }
        else
        {
            message3Area.SetActive(true);
            partsArea.SetActive(false);
            message1.text = "ドリルパワーが足りません。\n\n" +
                            "このゴミを掃除するためには\n" +
                            "設計図を探してドリルを強化する\n" +
                            "必要があります。";
            message2.text = "（ドリルは基地で強化できます）";
            // With a powerToClean of 120, the line shows the power label followed by 120 inside
            // the pink color tag.
            message3.text = string.Format(MESSAGE3_POWER_FORMAT, rubbleData.powerToClean);

        }
        buttonPositive.text = "基地へ移動";
        buttonNegative.text = "戻る";
        // Only onGoHome is passed, in the second callback slot; every other slot is null.
        ShowSelectionPopup(null, onGoHome, null, null);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Error);
    }
}
