/*
 * Shows the current and next level of either the battery or the drill, chosen by isBattery: icon,
 * level label, explanation text, and whether the next blueprint is known. SetInfo reads the level
 * from user data and stores the tap callbacks and the icon and blueprint ids that the click
 * handlers pass on later. SetInfoWithEffect runs SetInfo inside a coroutine that shows effect
 * objects first. While playEffect is set, clicks are blocked and SetInfo leaves the next-level
 * objects on, and the coroutine hides them itself at max level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class MCBatteryAndDrillInfoController : MonoBehaviour
{
    /// <summary>バッテリー判定フラグ</summary>
    public bool isBattery;

    /// <summary>現在のバッテリー背景オブジェクト</summary>
    public GameObject currentBatteryBg;

    /// <summary>現在のドリル背景オブジェクト</summary>
    public GameObject currentDrillBg;

    /// <summary>次のバッテリー背景オブジェクト</summary>
    public GameObject nextBatteryBg;

    /// <summary>次のドリル背景オブジェクト</summary>
    public GameObject nextDrillBg;

    /// <summary>矢印オブジェクト</summary>
    public GameObject arrowObject;

    /// <summary>次の情報が有るかを示すオブジェクト</summary>
    public GameObject nextInfoObject;

    /// <summary>次の情報を知らないオブジェクト</summary>
    public GameObject unknownObject;

    /// <summary>現在のレベルテキスト</summary>
    public Text currentLevelText;

    /// <summary>次のレベルテキスト</summary>
    public Text nextLevelText;

    /// <summary>現在のアイコン表示</summary>
    public Image currentInfoIcon;

    /// <summary>次のアイコン表示</summary>
    public Image nextInfoIcon;

    /// <summary>現在の情報説明テキスト</summary>
    public Text currentExplainText;

    /// <summary>現在の情報エフェクトオブジェクト</summary>
    public GameObject currentEffect;

    /// <summary>次の情報エフェクトオブジェクト</summary>
    public GameObject nextEffect;

    /// <summary>現在情報押下時の処理</summary>
    private System.Action<int> tapCurrent;

    /// <summary>次の情報押下時の処理</summary>
    private System.Action<bool, int, int> tapNext;

    /// <summary>現在のアイコンID</summary>
    private int currentIconId;

    /// <summary>次のアイコンID</summary>
    private int nextIconId;

    /// <summary>次に表示する設計図</summary>
    private int nextBlueprintId;

    /// <summary>エフェクトを表示しているかの判定フラグ</summary>
    private bool playEffect;

    /// <summary>現在のレベル</summary>
    private int level;

    /// <summary>最高レベル</summary>
    private int maxLevel;

    /// <summary>バッテリー説明設定テキスト</summary>
    private readonly string BATTERY_CURRENT_EXPLAIN_FORMAT = "<color=#f8bb2b>{0}秒</color>で1充電";

    /// <summary>ドリル説明設定テキスト</summary>
    private readonly string DRILL_CURRENT_EXPLAIN_FORMAT = "ドリルパワー:<color=#f8bb2b>{0}</color>";

    /// <summary>
    /// バッテリー表示状況設定
    /// </summary>
    private void Awake()
    {
        // The backgrounds are chosen once in Awake, so changing isBattery afterwards does not swap
        // them.
        if (isBattery)
        {
            currentBatteryBg.SetActive(true);
            nextBatteryBg.SetActive(true);
            currentDrillBg.SetActive(false);
            nextDrillBg.SetActive(false);
        }
        else
        {
            currentDrillBg.SetActive(true);
            nextDrillBg.SetActive(true);
            currentBatteryBg.SetActive(false);
            nextBatteryBg.SetActive(false);
        }
    }

    /// <summary>
    /// パーツ情報表示
    /// </summary>
    /// <param name="tapCurrentCallback">現在情報を押下時の処理</param>
    /// <param name="tapNextCallback">次の情報押下時の処理</param>
    public void SetInfo
    (
        System.Action<int> tapCurrentCallback,
        System.Action<bool, int, int> tapNextCallback
    )
    {
        tapCurrent = tapCurrentCallback;
        tapNext = tapNextCallback;

        // バッテリーの場合
        level = 0;
        maxLevel = 0;
        if (isBattery)
        {
            level = SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryLevel();
            maxLevel = GameSettings.BATTERY_LV_MAX;
            // Levels count from 1: level N uses index N-1 for the current icon and index N of the
            // blueprint and item arrays for the next one. For example, level 2 uses
            // ITEM_ID_ARRAY[1] now and BLUEPRINT_ID_ARRAY[2] next, so the level read here must be
            // at least 1.
            currentIconId = GameSettings.BATTERY_ITEM_ID_ARRAY[level - 1];
            currentExplainText.text = string.Format(BATTERY_CURRENT_EXPLAIN_FORMAT, SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration());
        }
        // ドリルの場合
        else
        {
            level = SingletonMonoBehaviour<UserDataManager>.Instance.GetPower();
            maxLevel = GameSettings.DRILL_LV_MAX;
            currentIconId = GameSettings.DRILL_ITEM_ID_ARRAY[level - 1];
            // For the drill, the explanation shows the level value itself as the drill power.
            currentExplainText.text = string.Format(DRILL_CURRENT_EXPLAIN_FORMAT, level);
        }

        currentInfoIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(currentIconId);

        // 最高レベルの場合
        if (level >= maxLevel)
        {
            currentLevelText.text = "MAX";

            // エフェクト表示に使用する場合はオブジェクト非表示処理を行わない
            if (!playEffect)
            {
                // While playEffect is set, hiding is left to PlayEffect, which does it after the
                // effect has been on screen for 0.3 s.
                arrowObject.SetActive(false);
                nextInfoObject.SetActive(false);
                unknownObject.SetActive(false);
            }
        }
        else
        {
            currentLevelText.text = level.ToString();

            // 次の部品判定フラグがまだ出現していない場合
            int[] blueprintArray = (isBattery) ? GameSettings.BATTERY_BLUEPRINT_ID_ARRAY : GameSettings.DRILL_BLUEPRINT_ID_ARRAY;
            // If the next blueprint is not owned, the unknown object is shown and nextIconId and
            // nextBlueprintId keep their previous values.
            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(blueprintArray[level]))
            {
                unknownObject.SetActive(true);
                nextInfoObject.SetActive(false);
            }
            // 次の部品判定フラグが出現している場合
            else
            {
                nextInfoObject.SetActive(true);
                unknownObject.SetActive(false);
                nextInfoIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(blueprintArray[level]);
                nextBlueprintId = blueprintArray[level];
                int[] iconArray = (isBattery) ? GameSettings.BATTERY_ITEM_ID_ARRAY : GameSettings.DRILL_ITEM_ID_ARRAY;
                nextIconId = iconArray[level];
                
                // 現在のレベルが次のレベルの1つ前の場合は「MAX」表示
                if (level + 1 >= maxLevel)
                {
                    // For example, with maxLevel 5, level 4 labels the next level "MAX" and level
                    // 3 labels it "4".
                    nextLevelText.text = "MAX";
                }
                else
                {
                    nextLevelText.text = (level + 1).ToString();
                }
            }
        }
    }

    /// <summary>
    /// エフェクトを表示しながらパーツ情報表示
    /// </summary>
    /// <param name="tapCurrentCallback">現在情報を押下時の処理</param>
    /// <param name="tapNextCallback">次の情報押下時の処理</param>
    public void SetInfoWithEffect
    (
        System.Action<int> tapCurrentCallback,
        System.Action<bool, int, int> tapNextCallback
    )
    {
        // The flag is set before the coroutine starts, so clicks are blocked at once, including
        // during the first 0.2 s before SetInfo runs.
        playEffect = true;
        StartCoroutine(PlayEffect(tapCurrentCallback, tapNextCallback));
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    /// <param name="tapCurrentCallback">現在情報を押下時の処理</param>
    /// <param name="tapNextCallback">次の情報押下時の処理</param>
    /// <returns>コルーチン</returns>
    private IEnumerator PlayEffect
    (
        System.Action<int> tapCurrentCallback,
        System.Action<bool, int, int> tapNextCallback
    )
    {
        // 設計図に基づいたアイテム製作音再生
        SoundManager.Instance.PlaySE(SEIndex.CreateParts);

        // エフェクト表示
        currentEffect.SetActive(true);
        nextEffect.SetActive(true);
        // Timing: the effect shows for 0.2 s, SetInfo runs, then 0.3 s and 0.1 s more pass before
        // the effect hides, 0.6 s in total.
        yield return new WaitForSeconds(0.2f);

        // パーツ更新
        SetInfo(tapCurrentCallback, tapNextCallback);
        yield return new WaitForSeconds(0.3f);

        // 最高レベルの場合はエフェクト非表示と共に、矢印や次の情報は非表示にしたままにする
        if (level >= maxLevel)
        {
            // SetInfo skipped this hiding because playEffect was true, so the max-level objects
            // are hidden here instead, after the refresh has shown under the effect.
            arrowObject.SetActive(false);
            nextInfoObject.SetActive(false);
            unknownObject.SetActive(false);
        }

        // エフェクト非表示
        yield return new WaitForSeconds(0.1f);
        currentEffect.SetActive(false);
        nextEffect.SetActive(false);
        // Clearing the flag lets both click handlers run again.
        playEffect = false;
    }

    /// <summary>
    /// 現在情報押下時の処理
    /// </summary>
    public void OnClickCurrentInfo()
    {
        // エフェクト表示中は処理中断
        if (playEffect)
        {
            return;
        }

        if (tapCurrent != null)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            // Passes the current icon id computed by the last SetInfo.
            tapCurrent(currentIconId);
        }
    }

    /// <summary>
    /// 次の情報押下時の処理
    /// </summary>
    public void OnClickNextInfo()
    {
        // エフェクト表示中は処理中断
        if (playEffect)
        {
            return;
        }

        if (tapNext != null)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            // Passes the battery flag and the next ids from the last SetInfo that found the next
            // blueprint owned.
            tapNext(isBattery, nextIconId, nextBlueprintId);
        }
    }
}
