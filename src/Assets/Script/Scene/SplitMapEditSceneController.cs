/*
 * Drives the split map editor. Start turns on split map mode, skips the base Start, initializes
 * pinch scaling and builds a grid of defaultMapSize (5x5 unless changed in the inspector). It adds
 * a load mode in which clicking a tile asks the tile map manager to load the split map whose ID
 * the UI holds. Success is written into the working data; failure opens an error popup. Save and
 * delete use the save-time ID with the split flag set.
 */
using UnityEngine;
using UniFramework.Generic;

/// <summary>分裂マップエディットシーンコントローラ</summary>
public class SplitMapEditSceneController : MapEditSceneController
{
    /// <summary>デフォルトのマップサイズ</summary>
    public Vector2Int defaultMapSize = new Vector2Int(5, 5);
    
    /// <summary>分裂マップのID取得（エディット用）</summary>
    public override int GetMapId()
    {
        // Start sets editMapForGame to false, so both getters return 0 unless that flag changes.
        // Edit lookups would use areaId and saves mapId.
        if(editMapForGame)
            return areaId;
        return 0;
    }

    /// <summary>分裂マップのID取得（保存用）</summary>
    public int GetSaveDataMapId()
    {
        if(editMapForGame)
            return mapId;
        return 0;
    }

    /// <summary>開始</summary>
    protected override void Start()
    {
        splitMapEditMode = true;
        editMapForGame = false;

        // 拡大・縮小処理の初期化
        pinchScalingManager.Init();

        InitializeAndLoadSplitMap();
    }
    
    /// <summary>分裂マップの生成と読み込み</summary>
    private void InitializeAndLoadSplitMap()
    {
        tileMapManager.InitializeAndLoadSplitMapData(this, defaultMapSize);
    }

    /// <summary>分裂マップデータの読み込み</summary>
    protected override void LoadSplitMapData(BaseObjectTileController objectTile)
    {
        base.LoadSplitMapData(objectTile);

        // The base implementation is empty. The result arrives through OnSuccess, with the
        // affected tile, or through OnFailed.
        tileMapManager.LoadSplitObjectTileMap(objectTile, uiController.GetLoadSplitMapId(), OnSuccess, OnFailed);
    }

    /// <summary>分裂マップ読み込み成功時のコールバック</summary>
    private void OnSuccess(BaseObjectTileController objectTile)
    {
        // マップの列データ
        MapColumn mapColumn = tempSavedMapData.mapGridList[objectTile.GridNo].mapColumnList[objectTile.ColumnNo];
        // The loaded object ID and rotation are copied first, then the tile's connection and split
        // map fields, so Save stores what the load placed on the tile.
        mapColumn.objectId = objectTile.ObjectId;
        mapColumn.objectRotationZ = objectTile.ObjectRotationZ;
        
        UpdateConnectionParams(objectTile);
        UpdateSplitMapParams(objectTile);
    }
    
    /// <summary>分裂マップ読み込み失敗時のコールバック</summary>
    private void OnFailed()
    {
        uiController.OpenErrorPopup("エラー\n分裂マップのIDが０はダメ！");
    }

#region UIのイベント調整
    
    /// <summary> 分裂マップ読込モードを開始する </summary>
    public void OnClickLoadSplitMap()
    {
        loadSplitMapMode = true;
        
        uiController.OnClickLoadSplitMapButton();
    }
    
    /// <summary> 分裂マップ読込モードを終了する </summary>
    public void OnClickLoadSplitMapEnd()
    {
        // Ending load mode clears only this flag rather than calling Reset, so the selection and
        // other flags stay as they were.
        loadSplitMapMode = false;
    }
    
#endregion
    
    /// <summary>マップデータの再読み込み（リロード）</summary>
    protected override void ReloadMapData()
    {
        tileMapManager.InitializeAndLoadSplitMapData(this, defaultMapSize);
        uiController.CreateObjectTileListOnEditMode();
    }
    
    /// <summary>分裂マップデータの保存</summary>
    protected override void SaveMapData()
    {
        // The trailing flags true, false mark a split map save; delete uses the same pair.
        bool success = SingletonMonoBehaviour<MasterDataManager>.Instance.SaveMapMasterData(GetSaveDataMapId(), tempSavedMapData, true, false);
        if(success)
        {
            uiController.OpenDonePopup(true);
        }
    }

    /// <summary>分裂マップデータの削除</summary>
    protected override void DeleteMapData()
    {
        bool success = SingletonMonoBehaviour<MasterDataManager>.Instance.DeleteMapMasterData(GetSaveDataMapId(), true, false);
        if(success)
        {
            uiController.OpenDonePopup(false, ReloadMapData);
        }
    }
}
