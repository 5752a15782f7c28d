/*
 * Holds the area-clear result window's references and fills its three texts for one area from
 * master data and user progress.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エリアクリア後リザルトウィンドウ
/// </summary>
[System.Serializable]
public class EventResultUIGroup
{
    /// <summary>
    /// リザルトウィンドウ
    /// </summary>
    public GameObject resultObject;

    /// <summary>
    /// リザルト用Panel
    /// </summary>
    public Transform resultPanel;

    /// <summary>
    /// エリアクリアタイトル
    /// </summary>
    public Text titleText;

    /// <summary>
    /// マップ名
    /// </summary>
    public Text mapNameText;

    /// <summary>
    /// 探索率
    /// </summary>
    public Text progressText;

    private readonly string TITLE_FORMAT = "エリア{0} クリア！";
    private readonly string PROGRESS_FORMAT = "探索率 {0}%";

    /// <summary>
    /// クリアしたエリアの情報を設定
    /// </summary>
    /// <param name="areaNo">エリア番号（マップID）</param>
    public void SetResultInfo(int areaNo)
    {
        var totalRubbleCount = MasterDataManager.Instance.GetTotalRubbleCount(areaNo);
        var breakRubbleCount = UserDataManager.Instance.GetBreakRubbleCount(areaNo);

        // Area 2 gives "エリア2 クリア！".
        titleText.text = string.Format(TITLE_FORMAT, areaNo);
        mapNameText.text = MasterDataManager.Instance.GetMapName(areaNo);
        // The 100f forces float math and FloorToInt truncates: 37 of 120 rubble gives 30.83, shown
        // as "探索率 30%"; a full clear shows 100.
        progressText.text = string.Format(PROGRESS_FORMAT, Mathf.FloorToInt(breakRubbleCount * 100f / totalRubbleCount));
    }
}
