/*
 * Stores and loads a play-time map as a JSON string in save data, under a key built from its map
 * id. Loading returns null for a map that was never saved.
 */
using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// プレイ中のマップ（ガレキの撤去状況など）をユーザーデータとして保存・読み込みする
/// </summary>
public class SavedMapManager : SingletonMonoBehaviour<SavedMapManager>
{
    /// <summary>
    /// Map id 3 gives the key "SavedMapData3", so each map has its own entry and saving again
    /// overwrites it.
    /// </summary>
    private readonly string SAVED_MAP_DATA_KEY = "SavedMapData{0}";

    /// <summary>
    /// 保存したマップの読み込み（まだ保存していなければ null）
    /// </summary>
    public MapData LoadSavedMapData(int mapId)
    {
        string json = SaveDataControl.GetStringData(string.Format(SAVED_MAP_DATA_KEY, mapId));
        // An empty stored string is treated the same as no entry.
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        return JsonUtility.FromJson<MapData>(json);
    }

    /// <summary>
    /// マップの保存
    /// </summary>
    public void SaveSavedMapData(MapData mapData)
    {
        SaveDataControl.SetStringData(string.Format(SAVED_MAP_DATA_KEY, mapData.mapId), JsonUtility.ToJson(mapData));
    }
}
