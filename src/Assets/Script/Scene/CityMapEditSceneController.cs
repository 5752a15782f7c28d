/*
 * Drives the city map editor. Start turns on city edit mode and turns off game-map editing. It
 * initializes pinch scaling and builds a 3x3 default grid through the tile map manager, without
 * calling the base Start. Save and delete send the save-time ID to the master data manager with
 * the last two flags false and true. A successful delete hands ReloadMapData to the done popup,
 * which rebuilds the grid and the object tile list.
 */
using UnityEngine;
using UniFramework.Generic;

/// <summary>街マップエディットシーンコントローラ</summary>
public class CityMapEditSceneController : MapEditSceneController
{
    /// <summary>デフォルトのマップサイズ</summary>
    public static readonly Vector2Int defaultMapSize = new Vector2Int(3, 3);

    /// <summary>街マップのID取得（エディット用）</summary>
    public override int GetMapId()
    {
        // Start sets editMapForGame to false, so unless that flag changes this returns 0. Master
        // data lookups during editing then use ID 0 instead of areaId.
        if(editMapForGame)
            return areaId;
        return 0;
    }

    /// <summary>街マップのID取得（保存用）</summary>
    public int GetSaveDataMapId()
    {
        // The save ID comes from mapId, not from areaId as the edit ID does, and is also 0 while
        // editMapForGame is false.
        if(editMapForGame)
            return mapId;
        return 0;
    }

    /// <summary>開始</summary>
    protected override void Start()
    {
        cityMapEditMode = true;
        editMapForGame = false;

        // 拡大・縮小処理の初期化
        pinchScalingManager.Init();

        InitializeAndLoadCityMap();
    }

    /// <summary>街マップの生成と読み込み</summary>
    private void InitializeAndLoadCityMap()
    {
        tileMapManager.InitializeAndLoadCityMapData(this, defaultMapSize);
    }

    /// <summary>マップデータの再読み込み（リロード）</summary>
    protected override void ReloadMapData()
    {
        tileMapManager.InitializeAndLoadCityMapData(this, defaultMapSize);
        uiController.CreateObjectTileListOnEditMode();
    }

    /// <summary>街マップデータの保存</summary>
    protected override void SaveMapData()
    {
        bool success = SingletonMonoBehaviour<MasterDataManager>.Instance.SaveMapMasterData(GetSaveDataMapId(), tempSavedMapData, false, true);
        if(success)
        {
            uiController.OpenDonePopup(true);
        }
    }

    /// <summary>街マップデータの削除</summary>
    protected override void DeleteMapData()
    {
        bool success = SingletonMonoBehaviour<MasterDataManager>.Instance.DeleteMapMasterData(GetSaveDataMapId(), false, true);
        if(success)
        {
            uiController.OpenDonePopup(false, ReloadMapData);
        }
    }
}
