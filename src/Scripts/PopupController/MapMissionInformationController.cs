/*
 * Fills the mission panel for the newest map: its name, the current exploration rate, a gauge
 * measured against the clear target, and the mission text. A cleared map shows the all-clear
 * message and hides the extra condition note. Otherwise the note stays visible while the map's
 * special clear condition is unmet.
 */
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マップ選択メニューのミッション情報（最新マップのクリア条件と進み具合）
/// </summary>
public class MapMissionInformationController : MonoBehaviour
{
    /// <summary>マップ名テキスト</summary>
    public Text mapNameText;

    /// <summary>ミッションテキスト</summary>
    public Text missionText;

    /// <summary>探索率テキスト</summary>
    public Text progressText;

    /// <summary>探索率ゲージ</summary>
    public Image progressGauge;

    /// <summary>特別なクリア条件テキスト</summary>
    public Text conditionText;

    private readonly string MISSION_FORMAT = "ガレキを{0}%撤去してエリアをクリアしよう";
    private readonly string CLEARED_MISSION = "全てのエリアをクリアしました";
    private readonly string PROGRESS_FORMAT = "現在の探索率：{0}%";
    private readonly string CONDITION_MESSAGE = "このエリアには特別なクリア条件があります";

    /// <summary>
    /// ミッション情報を表示する
    /// </summary>
    /// <param name="mapId">最新のマップID</param>
    public void SetMissionInfo(int mapId)
    {
        var userDataManager = SingletonMonoBehaviour<UserDataManager>.Instance;
        var masterDataManager = SingletonMonoBehaviour<MasterDataManager>.Instance;

        var clearPercentage = masterDataManager.GetClearPercentage(mapId);
        // A ratio from 0 to 1, for example 45 / 150 = 0.3.
        var currentPercentage = userDataManager.GetBreakRubbleCount(mapId) / (float)masterDataManager.GetTotalRubbleCount(mapId);

        mapNameText.text = masterDataManager.GetMapName(mapId);
        // Floored to a whole percent, so 0.3 shows 30.
        progressText.text = string.Format(PROGRESS_FORMAT, Mathf.FloorToInt(currentPercentage * 100f));
        // The gauge is relative to the clear target, so 0.3 against a target of 0.6 fills half of
        // it; the clamp keeps it full once the target is passed.
        progressGauge.fillAmount = Mathf.Clamp01(currentPercentage / clearPercentage);

        // 最新のマップがクリア済みなのは最後のマップをクリアしたときだけ
        if (userDataManager.IsClearedMap(mapId))
        {
            missionText.text = CLEARED_MISSION;
            conditionText.gameObject.SetActive(false);
            return;
        }

        // Rounded rather than floored, so a target of 0.6 reads 60%.
        missionText.text = string.Format(MISSION_FORMAT, Mathf.RoundToInt(clearPercentage * 100f));

        // 撤去率のほかに満たす条件が残っている場合
        conditionText.text = CONDITION_MESSAGE;
        // The note stays hidden once DidAchieveClearCondition reports the condition met.
        conditionText.gameObject.SetActive(!userDataManager.DidAchieveClearCondition(mapId));
    }
}
