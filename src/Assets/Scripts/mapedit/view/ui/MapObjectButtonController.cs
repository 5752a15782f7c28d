/*
 * Drives one map-edit palette button. Initialize stores the object id and callback and shows the
 * image and id. SetSubIdText looks up and shows the sub id for a given map. OnClick hands the
 * stored id back to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapObjectButtonController : MonoBehaviour
{
    public Image objectImage; // オブジェクト画像
    public Text objectIdText; // オブジェクトIdテキスト
    public Text subIdText; // サブIdテキスト

    private int objectId; // マップオブジェクトId
    private Action<int> onClick; // ボタン押下時のコールバック

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="id">マップオブジェクトId</param>
    /// <param name="sprite">オブジェクト画像</param>
    /// <param name="callback">ボタン押下時に実行する処理（マップオブジェクトIdを渡す）</param>
    public void Initialize(int id, Sprite sprite, Action<int> callback)
    {
        objectId = id;
        onClick = callback;

        objectImage.sprite = sprite;
        objectIdText.text = objectId.ToString();
        // The sub id stays blank until SetSubIdText is called.
        subIdText.text = string.Empty;
    }

    /// <summary>
    /// サブId（ガレキ・都市のマスターId）を表示
    /// </summary>
    /// <param name="mapId">マップId</param>
    public void SetSubIdText(int mapId)
    {
        // The lookup uses the passed map id together with the object id stored by Initialize, so
        // Initialize must come first.
        subIdText.text = MasterDataManager.Instance.GetMapObjectSubId(mapId, objectId).ToString();
    }

    /// <summary>
    /// ボタン押下処理
    /// </summary>
    public void OnClick()
    {
        if (onClick != null)
        {
            // Without a callback, a click does nothing.
            onClick(objectId);
        }
    }
}
