/*
 * Map editor scene controller that keeps a working copy of the map in tempSavedMapData. Each edit
 * changes the clicked tile controller and writes the same values into that tile's MapColumn, which
 * Save later hands to the master data manager. Buttons set mode flags and the selected object, and
 * Update mirrors them into panel visibility each frame. OnClickObjectTile checks the modes in a
 * fixed order before falling back to placing or erasing. Reset hides overlays and clears the
 * selection, rotation, pending owner tile and every mode flag. Subclasses override the ID getter,
 * Start, reload, save, delete and split map loading.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

/// <summary>マップエディットシーンコントローラ</summary>
public class MapEditSceneController : BaseMainSceneController
{
    /// <summary>マップのID（基本的には特に何も指定しない。エリアマップの場合のみ指定する）</summary>
    public int areaId;

    /// <summary>UIコントローラ</summary>
    public MapEditUIController uiController;

    /// <summary>マップID：ゲーム用フラグ</summary>
    [SerializeField]
    protected bool editMapForGame;

    /// <summary>分裂マップ編集モード</summary>
    protected bool splitMapEditMode;

    /// <summary>一時保存用のマップデータ</summary>
    protected MapData tempSavedMapData;

    /// <summary>街マップ編集モード</summary>
    protected bool cityMapEditMode;

    /// <summary>オブジェクト編集モードフラグ</summary>
    private bool objectEditMode = true;

    /// <summary>選択中のオブジェクトID</summary>
    private int selectedObjectId;

    /// <summary>タイルの回転角度</summary>
    private float rotationZ;

    /// <summary>接続条件設定モードフラグ</summary>
    private bool connectionMode;

    /// <summary>接続解除モードフラグ</summary>
    private bool unconnectionMode;

    /// <summary>仮想親タイルコントローラ</summary>
    private BaseObjectTileController owner;

    /// <summary>侵入不可設定モードフラグ</summary>
    private bool noEntryMode;

    /// <summary>開始地点設定モードフラグ</summary>
    private bool startPointMode;

    /// <summary>高さ設定モードフラグ</summary>
    private bool heightMode;

    /// <summary>分裂マップ読み込みモードフラグ</summary>
    protected bool loadSplitMapMode;

    /// <summary>開始</summary>
    protected override void Start()
    {
        // The base Start runs first. Game-map editing is then forced off, so GetMapId returns 0,
        // and the map is loaded with the second argument true. Every update method below indexes
        // tempSavedMapData, so SetSavedMapData must have supplied it before the first tile click.
        base.Start();

        editMapForGame = false;
        tileMapManager.InitializeAndLoadMapData(this, true);
    }

    /// <summary>更新</summary>
    protected override void Update()
    {
        base.Update();

        // Visibility is recomputed every frame from the flags, so handlers only change flags and
        // never touch panels directly. The edit option panel shows for any non-zero selection,
        // including the eraser's -1, because only 0 means nothing selected.
        uiController.SetEditOptionPanelVisibility(selectedObjectId != 0);
        uiController.SetConnectionPanelVisibility(connectionMode);
        uiController.SetUnconnectionPanelVisibility(unconnectionMode);
        uiController.SetLoadSplitMapPanelVisibility(loadSplitMapMode);
        uiController.SetNoEntryPanelVisibility(noEntryMode);
        uiController.SetStartPointPanelVisibility(startPointMode);
        uiController.SetHeightPanelVisibility(heightMode);
    }

    /// <summary>
    /// Reset
    /// </summary>
    private void Reset()
    {
        // Overlays are hidden before the flags are cleared, because each Hide method is chosen by
        // the flag that is still set. Connection and unconnection modes share one hide call, which
        // clears the status image on every tile.
        if(connectionMode || unconnectionMode)
        {
            HideConnectionCondition();
        }
        if(noEntryMode)
        {
            HideNoEntryArea();
        }
        if(startPointMode)
        {
            HideStartPoint();
        }
        if(heightMode)
        {
            HideHeight();
        }

        // Clearing owner drops any half-built connection group, so the next click in connection
        // mode starts a new owner. objectEditMode is not touched, so the chosen layer survives a
        // Reset.
        selectedObjectId = 0;
        rotationZ = 0;
        connectionMode = false;
        owner = null;
        unconnectionMode = false;
        loadSplitMapMode = false;
        noEntryMode = false;
        startPointMode = false;
        heightMode = false;
    }

    /// <summary>マップID取得（エディット用）</summary>
    public override int GetMapId()
    {
        // Returns mapId only while editing a game map; otherwise 0, which Start enforces, so
        // sprite and object kind lookups use ID 0.
        if(editMapForGame)
            return mapId;
        return 0;
    }

    /// <summary>分裂マップ編集モード判定</summary>
    public bool IsSplitMapEditMode()
    {
        return splitMapEditMode;
    }

    /// <summary>街マップ編集モード判定</summary>
    public bool IsCityMapEditMode()
    {
        return cityMapEditMode;
    }

    /// <summary>オブジェクトタイルのクリック時処理</summary>
    public override void OnClickObjectTile(BaseObjectTileController objectTile)
    {
        // 接続条件設定モード
        if(connectionMode)
        {
            // objectEditMode decides whether the click edits the object layer or the object base
            // layer. The two layers keep separate connection type and owner fields, so a tile can
            // be owner in one and sub in the other.
            if(objectEditMode)
            {
                ConnectObject(objectTile);
            }
            else
            {
                // In either layer, the first unconnected tile clicked becomes the owner and stays
                // in the owner field until Reset. Each later unconnected tile becomes a sub that
                // records the owner's grid and column and is added to the owner's list. Tiles
                // already connected in that layer are ignored.
                ConnectObjectBase(objectTile);
            }
            // Both layers' connection fields are written to the working data after either path,
            // including for the tile that has just become owner. Only the object layer also
            // carries split map data, which ConnectObject writes itself.
            UpdateConnectionParams(objectTile);
        }
        // 接続解除モード
        else if(unconnectionMode)
        {
            if(objectEditMode)
            {
                // A click on any tile of a group releases the whole group, owner and subs alike,
                // not just the clicked tile.
                UnconnectObject(objectTile);
            }
            else
            {
                UnconnectObjectBase(objectTile);
            }
        }
        // 侵入不可エリア設定モード
        else if(noEntryMode)
        {
            // NoEntry and StartPoint are values of the one TileType field, so a click toggles
            // between the mode's type and Default. Clicking a start point tile in no-entry mode
            // therefore turns it into NoEntry and removes the start point.
            if(objectTile.TileType == TileType.NoEntry)
            {
                objectTile.TileType = TileType.Default;
            }
            else
            {
                objectTile.TileType = TileType.NoEntry;
            }
            objectTile.SetNoEntryColor();
            UpdateTileTypeParam(objectTile);
        }
        // 開始地点設定モード
        else if(startPointMode)
        {
            if(objectTile.TileType == TileType.StartPoint)
            {
                objectTile.TileType = TileType.Default;
            }
            else
            {
                objectTile.TileType = TileType.StartPoint;
            }
            objectTile.SetStartPointColor();
            UpdateTileTypeParam(objectTile);
        }
        // 高さ設定モード
        else if(heightMode)
        {
            // 無ければ 0 → 1
            // あれば 1 → 0
            int nextHeight = 0;
            // Height has only two values here. Any height of 0 or less becomes 1, and any positive
            // height, for example 1 or 3, becomes 0.
            if(objectTile.Height <= 0)
            {
                nextHeight = 1;
            }
            // SetCommonParams is passed the tile's own grid and column numbers, so only the height
            // changes.
            objectTile.SetCommonParams(objectTile.GridNo, objectTile.ColumnNo, nextHeight);
            
            objectTile.SetHeightColor();
            // The new height is copied into the MapColumn so that Save stores it.
            UpdateHeight(objectTile);
        }
        // 分裂マップ読み込みモード
        else if(loadSplitMapMode)
        {
            LoadSplitMapData(objectTile);
        }
        // それ以外（通常時）
        else
        {
            // Normal placement: 0 means nothing selected and the click is ignored. A positive ID
            // places that object, and any negative ID, which the eraser sets to -1, clears the
            // current layer.
            if(selectedObjectId == 0)
                return;

            // オブジェクトタイルの画像
            Sprite sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(GetMapId(), selectedObjectId);

            // マップの列データ
            MapColumn mapColumn = tempSavedMapData.mapGridList[objectTile.GridNo].mapColumnList[objectTile.ColumnNo];

            // オブジェクトタイルの選択中
            if(selectedObjectId > 0)
            {
                // オブジェクトの配置
                if(!SingletonMonoBehaviour<MasterDataManager>.Instance.IsObjectBase(GetMapId(), selectedObjectId))
                {
                    // Whether the ID fills the object slot or the object base slot is decided by
                    // master data, not by objectEditMode. The current rotation is stored alongside
                    // it.
                    mapColumn.objectId = selectedObjectId;
                    mapColumn.objectRotationZ = rotationZ;
                }
                // オブジェクト台の配置
                else
                {
                    // Object bases keep their own ID and rotation, so placing a base leaves any
                    // object on the same column unchanged.
                    mapColumn.objectBaseId = selectedObjectId;
                    mapColumn.objectBaseRotationZ = rotationZ;
                    // 宝の場合
                    // 商品陳列棚の場合
                    if(SingletonMonoBehaviour<MasterDataManager>.Instance.IsTreasure(GetMapId(), selectedObjectId) ||
                        SingletonMonoBehaviour<MasterDataManager>.Instance.IsProduct(GetMapId(), selectedObjectId))
                    {
                        // Treasure and product bases show their sub ID on the tile. Vending
                        // machines instead show the map position as column,grid; for example,
                        // column 4 in grid 2 shows 4,2.
                        int subId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), selectedObjectId);
                        objectTile.SetSubIdText(subId);
                    }
                    // 自販機の場合
                    else if(SingletonMonoBehaviour<MasterDataManager>.Instance.IsVendingMachine(GetMapId(), selectedObjectId))
                    {
                        // マップ座標
                        objectTile.SetPositionText(objectTile.ColumnNo + "," + objectTile.GridNo);
                    }
                }
            }
            // オブジェクトタイルの消しゴム選択中
            else
            {
                // オブジェクトタイルの削除
                if(objectEditMode)
                {
                    // The eraser follows objectEditMode and resets the stored rotation to 0 with
                    // the ID. On the base layer it also hides the tile's sub ID label.
                    mapColumn.objectId = 0;
                    mapColumn.objectRotationZ = 0;
                }
                // オブジェクト台の削除
                else
                {
                    mapColumn.objectBaseId = 0;
                    mapColumn.objectBaseRotationZ = 0;
                    objectTile.HideSubIdText();
                }
            }

            // オブジェクトの状態をアップデート
            objectTile.SetObjectTileStatus(selectedObjectId, sprite, rotationZ);
        }
    }

    /// <summary>オブジェクト接続</summary>
    private void ConnectObject(BaseObjectTileController objectTile)
    {
        // 接続済みでない場合
        if(!objectTile.IsObjectConnected())
        {
            // 選択した本体がない場合
            if(owner == null)
            {
                // 分裂マップＩＤ取得
                int splitMapId = uiController.GetSplitMapId();

                // ０はダメ！分裂マップを参照がなくなるから
                if(splitMapId > 0)
                {
                    // 親：オブジェクト選択条件設定
                    objectTile.SetObjectConnectionParams(ConnectionType.Owner, objectTile.GridNo, objectTile.ColumnNo);
                    // 親：オブジェクト選択
                    owner = objectTile;
                    // 親：分裂マップのＩＤ
                    owner.SetSplitMapId(splitMapId);
                    // 親：接続済みの色表示
                    owner.SetObjectConnectedColor();
                }
                // 間違っています
                else
                {
                    // An owner needs a split map ID above 0, because its subs copy the owner's ID.
                    // With 0 or less the popup opens, and the tile is neither marked nor chosen as
                    // owner.
                    uiController.OpenErrorPopup("エラー\n分裂マップのIDが０はダメ！");
                    // Returning here also skips UpdateSplitMapData, which would otherwise run
                    // while owner is still null.
                    return;
                }
            }
            // 選択した本体がある場合
            else
            {
                // 子：オブジェクト選択条件設定
                objectTile.SetObjectConnectionParams(ConnectionType.Sub, owner.GridNo, owner.ColumnNo);
                // 子：分裂マップのＩＤ
                objectTile.SetSplitMapId(owner.SplitMapId);
                // 子：接続済みの色表示
                objectTile.SetObjectConnectedColor();
                // 親：オブジェクト追加
                owner.GetSubObjectList().Add(objectTile);
            }

            // 分裂マップデータもアップデート
            UpdateSplitMapData(owner);
        }
    }

    /// <summary>オブジェクト台接続</summary>
    private void ConnectObjectBase(BaseObjectTileController objectTile)
    {
        // 接続済みでない場合
        if(!objectTile.IsObjectBaseConnected())
        {
            // 選択した本体がない場合
            if(owner == null)
            {
                // 親：オブジェクト台選択条件設定
                objectTile.SetObjectBaseConnectionParams(ConnectionType.Owner, objectTile.GridNo, objectTile.ColumnNo);
                // 親：オブジェクト台選択
                owner = objectTile;
                // 親：接続済みの色表示
                owner.SetObjectBaseConnectedColor();
            }
            // 選択した本体がある場合
            else
            {
                // 子：オブジェクト台選択条件設定
                objectTile.SetObjectBaseConnectionParams(ConnectionType.Sub, owner.GridNo, owner.ColumnNo);
                // 子：接続済みの色表示
                objectTile.SetObjectBaseConnectedColor();
                // 親：オブジェクト追加
                owner.GetSubObjectBaseList().Add(objectTile);
            }
        }
    }

    /// <summary>オブジェクト接続解除</summary>
    private void UnconnectObject(BaseObjectTileController objectTile)
    {
        // 接続済みでない場合
        if(!objectTile.IsObjectConnected())
        {
            // Clicks on tiles with no object connection do nothing.
            return;
        }

        // 接続条件が親タイルの場合
        if(objectTile.ObjectConnectionType == ConnectionType.Owner)
        {
            UnconnectObjectWithOwner(objectTile);
        }
        // 接続条件が子タイルの場合
        else if(objectTile.ObjectConnectionType == ConnectionType.Sub)
        {
            // 親タイルで接続解除
            BaseObjectTileController ownerTile = tileMapManager.GetObjectTileController(objectTile.ObjectOwnerGridNo, objectTile.ObjectOwnerColumnNo);
            // A sub finds its owner through the owner grid and column it stored when connected,
            // and the group is released starting from that owner.
            UnconnectObjectWithOwner(ownerTile);
        }
    }

    /// <summary>オブジェクト接続解除（親が対象）</summary>
    private void UnconnectObjectWithOwner(BaseObjectTileController ownerTile)
    {
        // 子タイル
        foreach(var subTile in ownerTile.GetSubObjectList())
        {
            // Each sub's connection and split map values are reset on the tile and then written
            // back to its MapColumn, so the saved data loses the group too.
            subTile.InitObjectConnectionParams();
            subTile.InitSplitMapParams();
            subTile.SetObjectConnectedColor();
            UpdateConnectionParams(subTile);
            UpdateSplitMapParams(subTile);
        }
        // 親タイル
        ownerTile.InitObjectConnectionParams();
        ownerTile.InitSplitMapParams();
        ownerTile.SetObjectConnectedColor();
        UpdateConnectionParams(ownerTile);
        UpdateSplitMapParams(ownerTile);
    }

    /// <summary>オブジェクト台接続解除</summary>
    private void UnconnectObjectBase(BaseObjectTileController objectTile)
    {
        // 接続済みでない場合
        if(!objectTile.IsObjectBaseConnected())
        {
            // Clicks on tiles with no object base connection do nothing.
            return;
        }

        // 接続条件が親タイルの場合
        if(objectTile.ObjectBaseConnectionType == ConnectionType.Owner)
        {
            UnconnectObjectBaseWithOwner(objectTile);
        }
        // 接続条件が子タイルの場合
        else if(objectTile.ObjectBaseConnectionType == ConnectionType.Sub)
        {
            // 親タイルで接続解除
            BaseObjectTileController ownerTile = tileMapManager.GetObjectTileController(objectTile.ObjectBaseOwnerGridNo, objectTile.ObjectBaseOwnerColumnNo);
            // Same owner lookup as the object layer, using the object base owner coordinates.
            UnconnectObjectBaseWithOwner(ownerTile);
        }
    }

    /// <summary>オブジェクト台接続解除（親が対象）</summary>
    private void UnconnectObjectBaseWithOwner(BaseObjectTileController ownerTile)
    {
        // 子タイル
        foreach(var subTile in ownerTile.GetSubObjectBaseList())
        {
            // Object base groups carry no split map data, so only connection fields are reset and
            // written back.
            subTile.InitObjectBaseConnectionParams();
            subTile.SetObjectBaseConnectedColor();
            UpdateConnectionParams(subTile);
        }
        // 親タイル
        ownerTile.InitObjectBaseConnectionParams();
        ownerTile.SetObjectBaseConnectedColor();
        UpdateConnectionParams(ownerTile);
    }

    /// <summary>保存用のマップデータのセット</summary>
    public override void SetSavedMapData(MapData savedMapData)
    {
        // The base class receives the data first. The editor keeps its own field because every
        // Update method here writes into tempSavedMapData.
        base.SetSavedMapData(savedMapData);

        tempSavedMapData = savedMapData;
    }

    /// <summary>接続条件の表示</summary>
    private void ShowConnectionCondition()
    {
        // オブジェクトエディットモード
        if(objectEditMode)
        {
            // 接続条件が親タイルのオブジェクトのみ
            var objectTileList = tileMapManager.objectTileList
                                    .Where(o=>o.ObjectConnectionType == ConnectionType.Owner)
                                    .ToArray();
            // Only owner tiles are enumerated; subs are coloured through each owner's list, so
            // only tiles in an owner's group are highlighted.
            foreach(var ownerObject in objectTileList)
            {
                ownerObject.SetObjectConnectedColor();
                
                foreach(var subObject in ownerObject.GetSubObjectList())
                {
                    subObject.SetObjectConnectedColor();
                }
            }
        }
        // オブジェクト台エディットモード
        else
        {
            // 接続条件が親タイルのオブジェクト台のみ
            var objectTileList = tileMapManager.objectTileList
                                    .Where(o=>o.ObjectBaseConnectionType == ConnectionType.Owner)
                                    .ToArray();
            // Same walk as above, over the object base connection fields and list.
            foreach(var ownerObject in objectTileList)
            {
                ownerObject.SetObjectBaseConnectedColor();
                
                foreach(var subObject in ownerObject.GetSubObjectBaseList())
                {
                    subObject.SetObjectBaseConnectedColor();
                }
            }
        }
    }

    /// <summary>接続条件の非表示</summary>
    private void HideConnectionCondition()
    {
        // オブジェクトタイル
        foreach(var objectTile in tileMapManager.objectTileList)
        {
            // Clears the status image of every tile, not only connected ones, which also removes
            // any other overlay.
            objectTile.HideStatusImage();
        }
    }

    /// <summary>接続パラメータのアップデート</summary>
    protected void UpdateConnectionParams(BaseObjectTileController objectTile)
    {
        // マップの列データ
        MapColumn mapColumn = tempSavedMapData.mapGridList[objectTile.GridNo].mapColumnList[objectTile.ColumnNo];
        
        // オブジェクトの接続条件
        mapColumn.objectConnectionType = objectTile.ObjectConnectionType;
        // Both layers' connection fields are copied whichever layer was edited, so one call keeps
        // the MapColumn matching the tile in both layers.
        mapColumn.objectOwnerGridNo = objectTile.ObjectOwnerGridNo;
        mapColumn.objectOwnerColumnNo = objectTile.ObjectOwnerColumnNo;
        // オブジェクト台の接続条件
        mapColumn.objectBaseConnectionType = objectTile.ObjectBaseConnectionType;
        mapColumn.objectBaseOwnerGridNo = objectTile.ObjectBaseOwnerGridNo;
        mapColumn.objectBaseOwnerColumnNo = objectTile.ObjectBaseOwnerColumnNo;
    }

    /// <summary>分裂マップデータのアップデート</summary>
    private void UpdateSplitMapData(BaseObjectTileController ownerTile)
    {
        // 親と子
        List<BaseObjectTileController> mapObjectList = tileMapManager.GetSubObjectTileList(ownerTile);
        // The owner is appended to its subs so the minimum grid and column cover the whole group.
        // Each local position is the tile's offset from those minima. For example, tiles at grid 3
        // column 5, grid 3 column 6 and grid 4 column 5 have minima 3 and 5, giving locals (0,0),
        // (0,1) and (1,0).
        mapObjectList.Add(ownerTile);

        // マップの一番左上の行
        int minGridNo = mapObjectList.Min(o => o.GridNo);
        // マップの一番左上の列
        int minColumnNo = mapObjectList.Min(o => o.ColumnNo);

        // 分裂マップのローカル座標を決める
        foreach(var mapObject in mapObjectList)
        {
            // 分裂マップのローカルグリッド番号
            int splitMapLocalGridNo = mapObject.GridNo - minGridNo;
            // 分裂マップのローカルカラム番号
            int splitMapLocalColumnNo = mapObject.ColumnNo - minColumnNo;

            // 分裂マップ情報設定
            mapObject.SetSplitMapInfo(mapObject.SplitMapId,
                                    splitMapLocalGridNo,
                                    splitMapLocalColumnNo);
            // アップデート
            UpdateSplitMapParams(mapObject);
        }
    }

    /// <summary>分裂マップ系データのアップデート</summary>
    protected void UpdateSplitMapParams(BaseObjectTileController objectTile)
    {
        // マップの列データ
        MapColumn mapColumn = tempSavedMapData.mapGridList[objectTile.GridNo].mapColumnList[objectTile.ColumnNo];
        
        // Stores the tile's split map ID and local grid and column; the unconnect path uses it to
        // write the cleared values too.
        mapColumn.splitMapId = objectTile.SplitMapId;
        mapColumn.splitMapLocalGridNo = objectTile.SplitMapLocalGridNo;
        mapColumn.splitMapLocalColumnNo = objectTile.SplitMapLocalColumnNo;
    }

    /// <summary>分裂マップデータの読み込み</summary>
    protected virtual void LoadSplitMapData(BaseObjectTileController objectTile)
    {
        
    }

    /// <summary>侵入不可エリアの表示</summary>
    private void ShowNoEntryArea()
    {
        // Entering no-entry mode highlights only tiles already marked NoEntry; later clicks colour
        // tiles one at a time.
        var objectTileList = tileMapManager.objectTileList
                                .Where(o=>o.TileType == TileType.NoEntry)
                                .ToArray();
        foreach(var objectTile in objectTileList)
        {
            objectTile.SetNoEntryColor();
        }
    }

    /// <summary>侵入不可エリアの非表示</summary>
    private void HideNoEntryArea()
    {
        // Only tiles still marked NoEntry have their status image hidden.
        var objectTileList = tileMapManager.objectTileList
                                .Where(o=>o.TileType == TileType.NoEntry)
                                .ToArray();
        foreach(var objectTile in objectTileList)
        {
            objectTile.HideStatusImage();
        }
    }

    /// <summary>開始地点の表示</summary>
    private void ShowStartPoint()
    {
        var objectTileList = tileMapManager.objectTileList
                                .Where(o=>o.TileType == TileType.StartPoint)
                                .ToArray();
        foreach(var objectTile in objectTileList)
        {
            objectTile.SetStartPointColor();
        }
    }

    /// <summary>開始地点の非表示</summary>
    private void HideStartPoint()
    {
        // Only tiles still marked StartPoint have their status image hidden.
        var objectTileList = tileMapManager.objectTileList
                                .Where(o=>o.TileType == TileType.StartPoint)
                                .ToArray();
        foreach(var objectTile in objectTileList)
        {
            objectTile.HideStatusImage();
        }
    }

    /// <summary>タイルタイプパラメータのアップデート</summary>
    protected void UpdateTileTypeParam(BaseObjectTileController objectTile)
    {
        // マップの列データ
        MapColumn mapColumn = tempSavedMapData.mapGridList[objectTile.GridNo].mapColumnList[objectTile.ColumnNo];
        
        // The toggled type is copied into the MapColumn so that Save stores it.
        mapColumn.tileType = objectTile.TileType;
    }

    /// <summary>高さの表示</summary>
    private void ShowHeight()
    {
        // Only tiles with a positive height are highlighted, matching the height click's 0 and 1
        // toggle.
        var objectTileList = tileMapManager.objectTileList
                                .Where(o=>o.Height > 0)
                                .ToArray();
        foreach(var objectTile in objectTileList)
        {
            objectTile.SetHeightColor();
        }
    }

    /// <summary>高さの非表示</summary>
    private void HideHeight()
    {
        // Only tiles whose height is still positive have their status image hidden.
        var objectTileList = tileMapManager.objectTileList
                                .Where(o=>o.Height > 0)
                                .ToArray();
        foreach(var objectTile in objectTileList)
        {
            objectTile.HideStatusImage();
        }
    }

    /// <summary>高さパラメータのアップデート</summary>
    private void UpdateHeight(BaseObjectTileController objectTile)
    {
        // マップの列データ
        MapColumn mapColumn = tempSavedMapData.mapGridList[objectTile.GridNo].mapColumnList[objectTile.ColumnNo];
        
        // Copies the tile's current height, 0 or 1 after a height click, into the working data.
        mapColumn.height = objectTile.Height;
    }

#region UIのイベント調整

    /// <summary> マップデータの再読み込みボタン押下時の処理 </summary>
    public void OnClickReloadMapData()
    {
        // Reload, save and delete run only through the confirmation popup. It is handed the
        // virtual method, so a subclass override is what runs.
        uiController.OpenConfirmPopup(MapEditDataControlMode.Reload, ReloadMapData);
    }
    
    /// <summary> マップデータの保存ボタン押下時の処理 </summary>
    public void OnClickSaveMapData()
    {
        uiController.OpenConfirmPopup(MapEditDataControlMode.Save, SaveMapData);
    }
    
    /// <summary> マップデータの削除ボタン押下時の処理 </summary>
    public void OnClickDeleteMapData()
    {
        uiController.OpenConfirmPopup(MapEditDataControlMode.Delete, DeleteMapData);
    }
    
    /// <summary> パネルボタン押下時の処理 </summary>
    public void OnClickPanelButton(int buttonId)
    {
        // Reset runs before the panel switch, so no mode, overlay or selection carries over to the
        // new panel.
        Reset();
        
        uiController.OnClickPanelButton(buttonId);
    }

    /// <summary> 瓦礫の総数の計算ボタン押下時の処理 </summary>
    public void OnClickCalcRubble()
    {
        // The rubble count comes from the tile map manager; the UI only displays it.
        uiController.OnClickCalcRubble(tileMapManager.GetRubbleCount());
    }
    
    /// <summary> マップオブジェクトボタン押下時の処理 </summary>
    public void OnClickMapObjectButton(int id)
    {
        // A new selection keeps the current rotation, unlike the eraser, which resets it to 0.
        selectedObjectId = id;
        
        uiController.OnClickMapObjectButton(selectedObjectId);
    }
    
    /// <summary> 消しゴムボタン押下時の処理 </summary>
    public void OnClickEraserButton()
    {
        // -1 marks the eraser; OnClickObjectTile treats every negative selection as erase.
        selectedObjectId = -1;
        
        rotationZ = 0;
        
        uiController.OnClickEraser();
    }

    /// <summary> 侵入不可設定モード開始ボタン押下時の処理 </summary>    
    public void OnClickNoEntryButton()
    {
        // Entering a mode does not call Reset, so any other set flag stays on. OnClickObjectTile
        // then acts on whichever set mode comes first in its check order.
        noEntryMode = true;

        ShowNoEntryArea();
        
        uiController.OnClickNoEntry();
    }
    
    /// <summary> 侵入不可設定モード終了ボタン押下時の処理 </summary>
    public void OnClickNoEntryEndButton()
    {
        Reset();
    }
    
    /// <summary> 開始地点設定モード開始ボタン押下時の処理 </summary>    
    public void OnClickStartPointButton()
    {
        // Start point mode is entered the same way: flag, overlay of existing start points, then
        // the UI.
        startPointMode = true;

        ShowStartPoint();
        
        uiController.OnClickStartPoint();
    }
    
    /// <summary> 開始地点設定モード終了ボタン押下時の処理 </summary>
    public void OnClickStartPointEndButton()
    {
        Reset();
    }
    
    /// <summary> 高さ設定モード開始ボタン押下時の処理 </summary>    
    public void OnClickHeightButton()
    {
        // Height mode is entered the same way: flag, overlay of tiles with positive height, then
        // the UI.
        heightMode = true;

        ShowHeight();
        
        uiController.OnClickHeight();
    }
    
    /// <summary> 高さ設定モード終了ボタン押下時の処理 </summary>
    public void OnClickHeightEndButton()
    {
        Reset();
    }

    /// <summary> 接続条件設定モード開始ボタン押下時の処理 </summary>    
    public void OnClickConnectionButton()
    {
        // The UI switches before the connection overlay is drawn; unconnection mode uses the same
        // overlay.
        connectionMode = true;
        
        uiController.OnClickConnectionButton();

        ShowConnectionCondition();
    }
    
    /// <summary> 接続条件設定モード終了ボタン押下時の処理 </summary>
    public void OnClickConnectionEndButton()
    {
        Reset();
    }

    /// <summary> 接続解除モード開始ボタン押下時の処理 </summary>    
    public void OnClickUnconnectionButton()
    {
        unconnectionMode = true;
        
        uiController.OnClickUnconnectionButton();
        
        ShowConnectionCondition();
    }
    
    /// <summary> 接続解除モード終了ボタン押下時の処理 </summary>
    public void OnClickUnconnectionEndButton()
    {
        Reset();
    }
    
    /// <summary> 回転ボタン押下時の処理 </summary>
    public void OnClickRotationButton()
    {
        // Rotation applies only to a positive selection, not to nothing or the eraser. Each press
        // subtracts 90 with no wrap, so four presses give -360.
        if(selectedObjectId <= 0)
            return;

        rotationZ -= 90;
        
        uiController.OnClickRotationButton(rotationZ);
    }
    
    /// <summary> 選択解除ボタン押下時の処理 </summary>
    public void OnClickUnSelectButton()
    {
        // Reset has set rotationZ to 0, so the UI's rotation display is given 0.
        Reset();
        
        uiController.OnClickRotationButton(rotationZ);
    }

    /// <summary> オブジェクトレイヤーの表示切替え </summary>
    public void OnClickSwitchObjectLayerVisibility()
    {
        // The flag decides which layer clicks, the eraser and connections act on, and the tile map
        // manager shows or hides the object layer to match.
        objectEditMode = !objectEditMode;

        uiController.OnClickSwitchObjectLayerVisibility(objectEditMode);
        
        // オブジェクトレイヤーの表示切替え
        tileMapManager.SwitchObjectLayerVisibility(objectEditMode);
    }
    
#endregion

    /// <summary>マップデータの保存</summary>
    protected virtual void SaveMapData()
    {
        // Saves the working data under GetMapId with both trailing flags false, the non-split,
        // non-city pair. Nothing is shown here when the save fails.
        bool success = SingletonMonoBehaviour<MasterDataManager>.Instance.SaveMapMasterData(GetMapId(), tempSavedMapData, false, false);
        if(success)
        {
            uiController.OpenDonePopup(true);
        }
    }

    /// <summary>マップデータの削除</summary>
    protected virtual void DeleteMapData()
    {
        // The done popup receives ReloadMapData as its callback after a successful delete.
        bool success = SingletonMonoBehaviour<MasterDataManager>.Instance.DeleteMapMasterData(GetMapId(), false, false);
        if(success)
        {
            uiController.OpenDonePopup(false, ReloadMapData);
        }
    }

    /// <summary>マップデータの再読み込み（リロード）</summary>
    protected virtual void ReloadMapData()
    {
        // Rebuilds the map the same way Start does, then has the UI rebuild its object tile list.
        tileMapManager.InitializeAndLoadMapData(this, true);
        uiController.CreateObjectTileListOnEditMode();
    }
}
