using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// ゲームイベントの管理クラス
/// イベントIDは「エリア番号 × 100 + エリア内の番号」（例：101はエリア1の開始イベント）
/// </summary>
public class GameEventManager : SingletonMonoBehaviour<GameEventManager>
{
    /// <summary>
    /// エリアごとのイベントIDの幅
    /// </summary>
    private const int AREA_EVENT_ID_UNIT = 100;

    /// <summary>
    /// エリア開始イベントのエリア内番号（X01）
    /// </summary>
    private const int START_EVENT_NO = 1;

    /// <summary>
    /// エリアクリアイベントのエリア内番号（X90）
    /// </summary>
    private const int CLEAR_EVENT_NO = 90;

    /// <summary>
    /// イベントを開催するシーン
    /// </summary>
    private BaseSceneController sceneController;

    /// <summary>
    /// エリア順（エリア1〜）のイベント制御用コントローラー
    /// </summary>
    private GameEventController[] eventControllers = new GameEventController[0];

    /// <summary>
    /// シーンのイベントを初期化
    /// </summary>
    /// <param name="scene">イベントを開催するシーン</param>
    /// <param name="mapId">現在のマップID</param>
    /// <param name="eventParent">エリア順にイベント制御用コントローラーを持つ親</param>
    public void InitGameEvent(BaseSceneController scene, int mapId, Transform eventParent)
    {
        sceneController = scene;
        eventControllers = eventParent.GetComponentsInChildren<GameEventController>(true);

        // イベント用UIはイベント開始まで非表示
        foreach (var controller in eventControllers)
        {
            controller.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// マップの開始イベントIDを取得
    /// </summary>
    public int GetStartEventIdByMapId(int mapId)
    {
        return mapId * AREA_EVENT_ID_UNIT + START_EVENT_NO;
    }

    /// <summary>
    /// マップのクリアイベントIDを取得
    /// </summary>
    public int GetClearEventIdByMapId(int mapId)
    {
        return mapId * AREA_EVENT_ID_UNIT + CLEAR_EVENT_NO;
    }

    /// <summary>
    /// 未開催のイベントであればシーンにイベント開始を依頼
    /// </summary>
    /// <param name="eventId">イベントID</param>
    public void CheckAndStartEvent(int eventId)
    {
        if (UserDataManager.Instance.ExistPastEventId(eventId))
        {
            return;
        }

        sceneController.StartEvent(eventId);
    }

    /// <summary>
    /// イベントIDのエリアのイベント制御用コントローラーでイベントを開始（イベントステート開始時）
    /// </summary>
    /// <param name="eventId">イベントID</param>
    public void StartGameEvent(int eventId)
    {
        var index = eventId / AREA_EVENT_ID_UNIT - 1;
        if (index < 0 || index >= eventControllers.Length)
        {
            Debug.Log("Event controller of event id " + eventId + " is NULL!!!");
            return;
        }

        eventControllers[index].StartEvent(eventId);
    }

    /// <summary>
    /// イベント終了をシーンに伝える
    /// </summary>
    /// <param name="eventId">終了したイベントID</param>
    public void EndGameEvent(int eventId)
    {
        sceneController.EndEvent(eventId);
    }
}
