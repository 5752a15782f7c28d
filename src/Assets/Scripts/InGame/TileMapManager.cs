/*
 * Builds and drives a grid of tile objects for the playing scene and three map-editing scenes.
 * Each scene controller calls one of the InitializeAndLoad methods, which clears old children and
 * fills objectTileList with one controller per cell from saved data or master data, or creates a
 * blank grid when none exists. tempSavedMapData holds the grid state; game actions change it
 * through UpdateMapDataAfterAction and ModifyValuesToSave before SavedMapManager writes it. Tiles
 * that share an owner cell form groups; the owner keeps a list of its sub tiles, rebuilt with
 * GetSubObjectTileList or GetSubObjectBaseTileList whenever connection fields change. Update
 * pulses the colour of the two highlight lists every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class TileMapManager : MonoBehaviour
{
    /// <summary>
    /// Every cell controller of the current grid, added row by row, so a grid of W columns puts
    /// cell (g, c) at index g * W + c. GetObjectTileController and the sub-list queries scan it by
    /// GridNo and ColumnNo rather than by index.
    /// </summary>
    [HideInInspector]
    public List<BaseObjectTileController> objectTileList = new List<BaseObjectTileController>();
    public Transform groundTileParent;                      // ground tile map parent.

    public Transform objectTileParent;                      // object tile map parent.

    public GameObject rowGridPrefab;                        // prefab for generate new row grid.

    public GameObject gameObjectTilePrefab;                 // prefab for generator game scene's object.

    public GameObject mapEditObjectTilePrefab;              // prefab for generator map edit scene's object.

    [HideInInspector]
    public List<ActionEnableAnimationController> cleanableObjectList = new List<ActionEnableAnimationController>();     // list for storing cleanable objects.

    private float actionEnableColorValue;                                   // color value which is given to cleanable objects.

    private float actionEnableColorDirection = 1.0f;                        // color direction multiplier. (Plus or Minus)

    private float actionEnableMinColorValue = 0.5f;                         // minimum color value.

    private float actionEnableMaxColorValue = 0.65f;                         // maximum color value.

    [HideInInspector]
    public List<ActionEnableAnimationController> bombTargetObjectList = new List<ActionEnableAnimationController>();     // list for storing target objects after bomb action.

    private float bombTargetColorValue;                                   // color value which is given to target objects after bomb action.

    private float bombTargetColorDirection = 1.0f;                        // color direction multiplier. (Plus or Minus)

    private float bombTargetStartColorValue = 0.5f;                         // start color value.

    private float bombTargetEndColorValue = 0.25f;                         // end color value.

    /// <summary>
    /// Set by each InitializeAndLoad method; GetMapId and OnClickObjectTile go through it, so
    /// GetMapId needs an initialize call first.
    /// </summary>
    private BaseMainSceneController sceneController = null;

    private readonly string BASE_PATH = "Prefabs/TileMap/{0}/{1}";

    private readonly string GROUND_TILE_DIR_NAME = "GroundTileMap";

    private readonly string TEST_GROUND_TILE_NAME = "TestTileMap";

    /// <summary>
    /// The MapData that every save in this class writes. Loaders replace it with the loaded object,
    /// and blank-map builders add rows to it.
    /// </summary>
    private MapData tempSavedMapData = new MapData();

    private List<BaseObjectTileController> actionEnableObjectList = new List<BaseObjectTileController>();

    [HideInInspector]
    public bool isEditMode = false;

    /// <summary>
    /// One stand-by effect per city id, added by StartStandByEffect and removed by
    /// StopStandByEffect, so a city never gets a second effect while one is showing.
    /// </summary>
    private Dictionary<int, Transform> cityStandByEffectDic = new Dictionary<int, Transform>();

    /// <summary>
    /// Tiles passed to SetSavedTileList during one DoConnectedAction call; cleared when the call
    /// starts and walked after the targets have acted.
    /// </summary>
    private List<BaseObjectTileController> savedTile = new List<BaseObjectTileController>();

    /// <summary>
    /// Tiles that ForceSkip reports as skipped during one DoConnectedAction call; cleared together
    /// with savedTile.
    /// </summary>
    private List<BaseObjectTileController> forceSkipList = new List<BaseObjectTileController>();

    /// <summary>
    /// Split map data cached by UpdateMapDataAfterAction for the rest of one DoConnectedAction
    /// batch; DoConnectedAction sets it back to null at the end.
    /// </summary>
    private MapData loadedMapData = null;

    private GameObject LoadPrefabByPath(string dirName, int mapId)
    {
        // A mapId of 0 selects the test prefab name. For example, ("GroundTileMap", 3) gives
        // "Prefabs/TileMap/GroundTileMap/3". Resources.Load returns null when nothing is at that
        // path.
        string path = string.Format(BASE_PATH, dirName, mapId == 0 ? TEST_GROUND_TILE_NAME : mapId.ToString());
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays the same during the loop
    /// and each index stays valid. The old children still exist until then, next to any rows built
    /// in the same frame.
    /// </summary>
    private void DestroyChildren(Transform parent)
    {
        if (parent.childCount > 0)
        {
            for (int i = 0; i < parent.childCount; i ++)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Both pulses start at their own starting bound, so the first Update step sets each direction
    /// from a known edge.
    /// </summary>
    private void Awake()
    {
        actionEnableColorValue = actionEnableMinColorValue;

        bombTargetColorValue = bombTargetStartColorValue;
    }

    /// <summary>
    /// Runs each frame but changes colours only while a list has entries. Both lists share the same
    /// step of deltaTime / 5, which is 0.2 of colour value per second.
    /// </summary>
    private void Update()
    {
        // process for cleanable object color change.
        if (cleanableObjectList.Count > 0)
        {
            // The direction is checked before the step, so the value can pass a bound by one
            // frame's step before it turns. Going from 0.5 to 0.65 at 0.2 per second takes about
            // 0.75 seconds each way.
            if (actionEnableColorValue <= actionEnableMinColorValue)
            {
                actionEnableColorDirection = 1.0f;
            }
            else if (actionEnableColorValue >= actionEnableMaxColorValue)
            {
                actionEnableColorDirection = -1.0f;
            }

            // All three RGB channels get the same value, so the tint is grey and alpha stays 1.
            actionEnableColorValue += ((Time.deltaTime / 5.0f) * actionEnableColorDirection);

            var color = new Color(actionEnableColorValue, actionEnableColorValue, actionEnableColorValue, 1.0f);

            foreach (var item in cleanableObjectList)
            {
                item.SetColor(color);
            }
        }

        // process for target object color change.
        if (bombTargetObjectList.Count > 0)
        {
            // This pulse runs downward from its start value of 0.5 to its end value of 0.25, the
            // opposite of the cleanable pulse. At 0.2 per second each sweep takes about 1.25
            // seconds.
            if (bombTargetColorValue >= bombTargetStartColorValue)
            {
                bombTargetColorDirection = -1.0f;
            }
            else if (bombTargetColorValue <= bombTargetEndColorValue)
            {
                bombTargetColorDirection = 1.0f;
            }

            bombTargetColorValue += ((Time.deltaTime / 5.0f) * bombTargetColorDirection);

            var color = new Color(bombTargetColorValue, bombTargetColorValue, bombTargetColorValue, 1.0f);

            foreach (var item in bombTargetObjectList)
            {
                item.SetColor(color);
            }
        }
    }

    /// <summary>
    /// Entry point for the full-size map. It loads the ground layer first and then the object
    /// layer; edit mode reads master data, and play reads save data with master data as the
    /// fallback.
    /// </summary>
    public void InitializeAndLoadMapData(BaseMainSceneController controller, bool editMode = false)
    {
        sceneController = controller;

        objectTileList.Clear();

        // This object and the ground parent both get the same fixed size; the split and city
        // loaders size objectTileParent from their data instead.
        GetComponent<RectTransform>().sizeDelta = new Vector2(1600.0f, 1600.0f);

        groundTileParent.GetComponent<RectTransform>().sizeDelta = new Vector2(1600.0f, 1600.0f);

        int mapId = controller.GetMapId();

        // isEditMode is set only after this call, so the ground load does not depend on the mode
        // flag.
        LoadGroundTileMap(mapId);

        isEditMode = editMode;

        if (isEditMode)
        {
            LoadMapObjectTileMapFromMaster(mapId);
        }
        else
        {
            LoadMapObjectTileMapFromSaveData(mapId);
        }
    }

    /// <summary>
    /// Loads a split map for editing. Unlike the full-map entry point, it loads no ground layer and
    /// sets no size on this object; the rect is sized inside LoadSplitObjectTileMapFromMaster.
    /// </summary>
    public void InitializeAndLoadSplitMapData(SplitMapEditSceneController controller, Vector2Int size)
    {
        sceneController = controller;

        isEditMode = true;

        objectTileList.Clear();

        int mapId = controller.GetSaveDataMapId();
        
        LoadSplitObjectTileMapFromMaster(mapId, size);
    }

    /// <summary>
    /// Same flow as the split-map entry point, but for city maps, which are loaded and saved
    /// through the city flag of MasterDataManager.
    /// </summary>
    public void InitializeAndLoadCityMapData(CityMapEditSceneController controller, Vector2Int size)
    {
        sceneController = controller;

        isEditMode = true;

        objectTileList.Clear();

        int mapId = controller.GetSaveDataMapId();
       
        LoadCityObjectTileMapFromMaster(mapId, size);
    }

    /// <summary>
    /// Replaces the ground layer. A missing prefab only logs a message, which leaves the ground
    /// parent empty.
    /// </summary>
    private void LoadGroundTileMap(int mapId)
    {
        DestroyChildren(groundTileParent);

        GameObject groundTileMapPrefab = LoadPrefabByPath(GROUND_TILE_DIR_NAME, mapId);

        if (groundTileMapPrefab != null)
        {
            GameObject obj = Instantiate(groundTileMapPrefab);
            obj.transform.SetParent(groundTileParent);
            obj.transform.localPosition = Vector2.zero;
            // The instance is scaled by TILE_SIZE while the object rows use scale one.
            obj.transform.localScale = Vector2.one * GameSettings.TILE_SIZE;
        }
        else
        {
            Debug.Log("Ground tile map you try to load doesn't exist yet.");
        }
    }

    /// <summary>
    /// Play-mode object load. Save data wins; without it the map comes from master data, and
    /// without that a blank grid is built.
    /// </summary>
    private void LoadMapObjectTileMapFromSaveData(int mapId)
    {
        DestroyChildren(objectTileParent);

        MapData mapData = SingletonMonoBehaviour<SavedMapManager>.Instance.LoadSavedMapData(mapId);

        if (mapData != null)
        {
            CreateMapObjectTileMap(mapData);

            sceneController.SetSavedMapData(mapData);

            tempSavedMapData = mapData;
        }
        else
        {
            // LoadMapObjectTileMapFromMaster replaces tempSavedMapData in both of its branches, so
            // the id written here does not carry over.
            tempSavedMapData.mapId = mapId;

            LoadMapObjectTileMapFromMaster(mapId);
        }
    }

    /// <summary>
    /// Also called directly in edit mode. Both branches leave tempSavedMapData and the scene
    /// controller's saved data pointing at the map that was built.
    /// </summary>
    private void LoadMapObjectTileMapFromMaster(int mapId)
    {
        DestroyChildren(objectTileParent);

        MapData mapData = SingletonMonoBehaviour<MasterDataManager>.Instance.LoadMapMasterData(mapId, false, false);

        if (mapData != null)
        {
            CreateMapObjectTileMap(mapData);

            sceneController.SetSavedMapData(mapData);

            tempSavedMapData = mapData;
        }
        else
        {
            // A new MapData is needed because CreateNewMapObjectTileMap adds rows to
            // tempSavedMapData rather than creating its own.
            tempSavedMapData = new MapData();

            tempSavedMapData.mapId = mapId;

            CreateNewMapObjectTileMap();
        }
    }

    /// <summary>
    /// Builds a blank GRID_SIZE_H by GRID_SIZE_W grid of default tiles and a matching MapData with
    /// one empty MapColumn per cell. In edit mode it writes that blank map to master data right
    /// away.
    /// </summary>
    private void CreateNewMapObjectTileMap()
    {
        Debug.Log("Create new map object tile map.");
        
        for (int i = 0; i < GameSettings.GRID_SIZE_H; i++)
        {
            var rowGrid = Instantiate(rowGridPrefab);
            rowGrid.transform.SetParent(objectTileParent);
            rowGrid.transform.localPosition = Vector3.zero;
            rowGrid.transform.localScale = Vector2.one;

            var mapGrid = new MapGrid();
            mapGrid.gridNo = i;

            for (int j = 0; j < GameSettings.GRID_SIZE_W; j++)
            {
                // The tile prefab depends on isEditMode, so the mode must be set before any grid
                // is built.
                var obj = Instantiate(isEditMode ? mapEditObjectTilePrefab : gameObjectTilePrefab);
                obj.transform.SetParent(rowGrid.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector2.one;

                var objectTile = obj.GetComponent<BaseObjectTileController>();
                // Tiles call back through this reference, for example to reach OnClickObjectTile.
                objectTile.TileMapManager = this; 
                objectTile.SetCommonParams(i, j, 0);
                objectTile.TileType = TileType.Default;
                objectTile.SetObjectBaseInfo(0, 0.0f, null);
                objectTile.SetObjectInfo(0, 0.0f, null);
                objectTile.InitObjectBaseConnectionParams();
                objectTile.InitObjectConnectionParams();
                objectTile.InitSplitMapParams();
                objectTile.InitCityMapParams();

                objectTileList.Add(objectTile);

                // The column numbers here match the tile's ColumnNo, so later lookups by gridNo
                // and columnNo find this entry.
                MapColumn column = new MapColumn(j);

                mapGrid.mapColumnList.Add(column);
            }

            tempSavedMapData.mapGridList.Add(mapGrid);
        }
        sceneController.SetSavedMapData(tempSavedMapData);

        // Only edit mode writes the blank map to master data; play mode keeps it in memory until a
        // save.
        if (isEditMode)
        {
            SingletonMonoBehaviour<MasterDataManager>.Instance.SaveMapMasterData(sceneController.GetMapId(), tempSavedMapData);
        }
    }

    /// <summary>
    /// Builds the full-size grid from MapData in three passes. The first pass creates every tile
    /// and copies its cell data; the second builds sub lists for each owner; the third runs
    /// CheckNextTileType on start points, which happens only after every tile and group is in
    /// place.
    /// </summary>
    private void CreateMapObjectTileMap(MapData mapData)
    {
        Debug.Log("Load map object tile map (mapId = " + (mapData.mapId == 0 ? "TestMap" : mapData.mapId.ToString()) + ").");

        List<BaseObjectTileController> connectedObjectList = new List<BaseObjectTileController>();
        List<BaseObjectTileController> connectedObjectBaseList = new List<BaseObjectTileController>();
        List<BaseObjectTileController> startPointList = null;

        for (int i = 0; i < GameSettings.GRID_SIZE_H; i ++)
        {
            var rowGrid = Instantiate(rowGridPrefab, objectTileParent);
            rowGrid.transform.localPosition = Vector3.zero;
            rowGrid.transform.localScale = Vector2.one;

            for (int j = 0; j < GameSettings.GRID_SIZE_W; j ++)
            {
                var objectTile = Instantiate(isEditMode ? mapEditObjectTilePrefab : gameObjectTilePrefab, rowGrid.transform).GetComponent<BaseObjectTileController>();
                objectTile.transform.localPosition = Vector3.zero;
                objectTile.transform.localScale = Vector2.one;
                objectTile.TileMapManager = this;
                objectTile.ClearSubObjectBaseList();
                objectTile.ClearSubObjectList();

                // Rows and columns are found by number, not by list position, so saved data may be
                // in any order. A cell with no matching row or column keeps its cleared, freshly
                // created state but is still added to objectTileList.
                var mapGrid = mapData.mapGridList.FirstOrDefault(o => o.gridNo == i);

                if (mapGrid != null)
                {
                    var mapColumn = mapGrid.mapColumnList.FirstOrDefault(o => o.columnNo == j);

                    if (mapColumn != null)
                    {
                        objectTile.SetCommonParams(i, j, mapColumn.height);
                        objectTile.TileType = mapColumn.tileType;

                        // Start points are collected only in play mode. An empty list is created
                        // when the first start point is found, even if that tile is not added.
                        if (!isEditMode && objectTile.TileType == TileType.StartPoint)
                        {
                            if (startPointList == null)
                            {
                                startPointList = new List<BaseObjectTileController>();
                            }

                            // Maps 0 and 1 take every start point. Other maps take one only when
                            // it is in gridNo 49 and its column is listed for map mapId - 3, or
                            // when it is in column 0 and its row is listed for map mapId - 1.
                            if (mapData.mapId == 0 || mapData.mapId == 1)
                            {
                                startPointList.Add(objectTile);
                            }
                            else if ((mapGrid.gridNo == 49 && CheckTopEdgeListOfMapBelow(mapData.mapId, mapColumn.columnNo))
                                  || (mapColumn.columnNo == 0 && CheckRightEdgeListOfMapOnTheLeft(mapData.mapId, mapGrid.gridNo)))
                            {
                                startPointList.Add(objectTile);
                            }
                        }

                        // SetObjectTileStatus is called twice, first with the base id and sprite
                        // and then with the object id and sprite; which layer each call fills is
                        // decided inside that method. Sprites are looked up with the current map
                        // id.
                        int objectBaseId = mapColumn.objectBaseId;
                        var objectBaseSprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(GetMapId(), objectBaseId);
                        float objectBaseRotationZ = mapColumn.objectBaseRotationZ;

                        objectTile.SetObjectTileStatus(objectBaseId, objectBaseSprite, objectBaseRotationZ);


                        int objectId = mapColumn.objectId;
                        var objectSprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(GetMapId(), objectId);
                        float objectRotationZ = mapColumn.objectRotationZ;

                        objectTile.SetObjectTileStatus(objectId, objectSprite, objectRotationZ);
                        // Owner coordinates are stored as absolute grid and column numbers, so
                        // GetSubObjectTileList can match them directly.
                        objectTile.SetObjectBaseConnectionParams(mapColumn.objectBaseConnectionType,
                                                                 mapColumn.objectBaseOwnerGridNo,
                                                                 mapColumn.objectBaseOwnerColumnNo);
                        objectTile.SetObjectConnectionParams(mapColumn.objectConnectionType,
                                                             mapColumn.objectOwnerGridNo,
                                                             mapColumn.objectOwnerColumnNo);
                        objectTile.SetSplitMapInfo(mapColumn.splitMapId,
                                                   mapColumn.splitMapLocalGridNo,
                                                   mapColumn.splitMapLocalColumnNo);
                        objectTile.CityMapId = mapColumn.cityMapId;

                        // Owners are only collected here, because their sub tiles may come later
                        // in the row-by-row loop; the sub lists are built after every tile exists.
                        if (objectTile.ObjectConnectionType == ConnectionType.Owner)
                        {
                            connectedObjectList.Add(objectTile);
                        }

                        if (objectTile.ObjectBaseConnectionType == ConnectionType.Owner)
                        {
                            connectedObjectBaseList.Add(objectTile);
                        }
                    }
                }

                objectTileList.Add(objectTile);
            }
        }

        // GetSubObjectTileList scans the whole list once per owner, so this costs owners × cells.
        foreach (var owner in connectedObjectList)
        {
            owner.SetSubObjectList(GetSubObjectTileList(owner));
        }

        // In edit mode each base group's visible state is set here. In play mode it is left to
        // later calls.
        foreach (var owner in connectedObjectBaseList)
        {
            owner.SetSubObjectBaseList(GetSubObjectBaseTileList(owner));

            if (isEditMode)
            {
                SetObjectBaseActiveCondition(owner, false);
            }
        }

        // CheckNextTileType runs with the flag set to true for each collected start point, in the
        // order the points were found.
        if (startPointList != null && startPointList.Count > 0)
        {
            foreach (var item in startPointList)
            {
                item.CheckNextTileType(true);
            }
        }
    }

    /// <summary>
    /// Decides whether a tile's base group is shown. It checks the owner and every sub tile, then
    /// picks a path by the kind of base object.
    /// </summary>
    public void SetObjectBaseActiveCondition(BaseObjectTileController objectTile, bool checkFromStartPoint)
    {
        // ボット用自販機の場合、アクティブ指定はしない。
        if (SingletonMonoBehaviour<MasterDataManager>.Instance.IsVendingMachine(GetMapId(), objectTile.ObjectBaseId))
        {
            return;
        }

        // owner is resolved from the tile's base-owner coordinates. This needs the owner cell to
        // exist, because owner is used without a null check.
        BaseObjectTileController owner = null;
        bool shouldActive = true;

        // サブオブジェクトが存在する場合は全ての条件を満たしているかどうか。
        if (objectTile.IsObjectBaseConnected())
        {
            if (objectTile.ObjectBaseConnectionType == ConnectionType.Owner)
            {
                owner = objectTile;
            }
            else
            {
                // A sub tile finds its owner through GetObjectTileController, which returns null
                // for coordinates outside GRID_SIZE_H and GRID_SIZE_W.
                owner = GetObjectTileController(objectTile.ObjectBaseOwnerGridNo, objectTile.ObjectBaseOwnerColumnNo);
            }

            // ownerがアクティブになるかどうか。
            if (owner.CheckObjectBaseActiveCondition())
            {
                // The group is active only when the owner and every sub in its base list pass
                // CheckObjectBaseActiveCondition; the first failing sub stops the loop.
                foreach (var item in owner.GetSubObjectBaseList())
                {
                    if (!item.CheckObjectBaseActiveCondition())
                    {
                        shouldActive = false;
                        break;
                    }
                }
            }
            else
            {
                shouldActive = false;
            }
        }
        else
        {
            // 復活オブジェクトなどアクティブマスを介さずに直接アクティブとなるケースもあるため条件の判定自体は行う。
            owner = objectTile;
            shouldActive = owner.CheckObjectBaseActiveCondition();
        }

        // When the condition holds, edit mode shows the group directly, while play mode branches
        // on the base id in this order: rebirth object, treasure, Pandora parts, then anything
        // else.
        if (shouldActive)
        {
            if (isEditMode)
            {
                owner.ActivateSelfAndSub();
            }
            else if (SingletonMonoBehaviour<MasterDataManager>.Instance.IsRebirthObject(GetMapId(), owner.ObjectBaseId))
            {
                // In the rebirth branch the object kind selects the handler; a kind not listed in
                // the switch does nothing.
                var mapObjectKind = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectKind(GetMapId(), owner.ObjectBaseId);

                switch (mapObjectKind)
                {
                    case MapObjectKind.Ruin:
                        SetRuinObjectBaseAppear(owner.GridNo, owner.ColumnNo);
                        break;
                    case MapObjectKind.Decoration:
                        if (checkFromStartPoint)
                        {
                            owner.ActivateSelfAndSub();
                        }
                        else
                        {
                            owner.InvokeAppearDecoration();
                        }
                        break;
                    case MapObjectKind.City:
                        SetCityObjectBase(owner.GridNo, owner.ColumnNo);
                        break;
                    case MapObjectKind.Product:
                        // A sub id of 0 or less does nothing. The first time, a product record is
                        // created at the group's anchor cell, saved, and given a delay, and no
                        // activate or inactivate call is made. Later, the group is shown only when
                        // its appeared flag is set.
                        int productId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), owner.ObjectBaseId);

                        if (productId > 0)
                        {
                            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistUserProductData(productId))
                            {
                                // For a connected owner, the anchor is its stored base-owner cell;
                                // for a single tile it is the tile's own cell.
                                int gridNo = owner.IsObjectBaseConnected() ? owner.ObjectBaseOwnerGridNo : owner.GridNo;
                                int columnNo = owner.IsObjectBaseConnected() ? owner.ObjectBaseOwnerColumnNo : owner.ColumnNo;

                                var userProductData = new UserProductData(productId, gridNo, columnNo);

                                SingletonMonoBehaviour<UserDataManager>.Instance.SetUserProductData(userProductData);
                                SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
                                SingletonMonoBehaviour<CoolTimeManager>.Instance.RegisterProductDelay();
                            }
                            else
                            {
                                bool isAlreadyAppeared = SingletonMonoBehaviour<UserDataManager>.Instance.GetAlreadyAppearFlagOfProduct(productId);

                                if (!isAlreadyAppeared)
                                {
                                    owner.InactivateSelfAndSub();
                                }
                                else
                                {
                                    owner.ActivateSelfAndSub();
                                }
                            }
                        }
                        break;
                }
            }
            else if (SingletonMonoBehaviour<MasterDataManager>.Instance.IsTreasure(GetMapId(), owner.ObjectBaseId))
            {
                // An opened treasure hides the group. An unopened one shows the group and starts
                // the blink on the tile that was passed in, which may be a sub tile rather than
                // the owner.
                int treasureId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), owner.ObjectBaseId);

                if (SingletonMonoBehaviour<UserDataManager>.Instance.IsTreasureAlreadyOpen(treasureId))
                {
                    owner.InactivateSelfAndSub();
                }
                else
                {
                    owner.ActivateSelfAndSub();
                    objectTile.ControlBlinkEffect();
                }
            }
            else if (SingletonMonoBehaviour<MasterDataManager>.Instance.IsPandoraParts(GetMapId(), owner.ObjectBaseId))
            {
                // Pandora parts are hidden once the Pandora event is in the past events, and shown
                // with a blink otherwise.
                if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA6_PANDORA_EVENT))
                {
                    owner.InactivateSelfAndSub();
                }
                else
                {
                    owner.ActivateSelfAndSub();
                    objectTile.ControlBlinkEffect();
                }
            }
            else
            {
                owner.ActivateSelfAndSub();
            }
        }
        else
        {
            // Failing the condition hides the whole group, whatever the object kind.
            owner.InactivateSelfAndSub();
        }
    }

    /// <summary>
    /// Sets the state of a city group. cityMapId is the tile's CityMapId, or the master sub id when
    /// that is 0, and nothing happens unless the result is positive. Until the city event is past,
    /// the scene controller is asked to wait for it.
    /// </summary>
    public void SetCityObjectBase(int ownerGridNo, int ownerColumnNo)
    {
        var owner = GetObjectTileController(ownerGridNo, ownerColumnNo);
        int cityMapId = owner.CityMapId == 0 ? SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), owner.ObjectBaseId) : owner.CityMapId;

        if (cityMapId > 0)
        {
            // First encounter after the event: it records the city for the user, writes cityMapId
            // into the saved map cell, saves both, registers the city delay, and starts the
            // stand-by effect.
            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistUserCityData(cityMapId))
            {
                if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT))
                {
                    // The user record takes the owner's stored base-owner coordinates, while the
                    // saved-map lookup below uses the owner's own GridNo and ColumnNo.
                    var userCityData = new UserCityData(cityMapId, owner.ObjectBaseOwnerGridNo, owner.ObjectBaseOwnerColumnNo);

                    SingletonMonoBehaviour<UserDataManager>.Instance.SetUserCityData(userCityData);
                    SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

                    // First throws if the owner's cell is missing from tempSavedMapData, so the
                    // saved map must hold every cell of the grid.
                    var mapGrid = tempSavedMapData.mapGridList.First(o => o.gridNo == owner.GridNo);
                    var mapColumn = mapGrid.mapColumnList.First(o => o.columnNo == owner.ColumnNo);
                    mapColumn.cityMapId = cityMapId;

                    SingletonMonoBehaviour<SavedMapManager>.Instance.SaveSavedMapData(tempSavedMapData);

                    owner.CityMapId = cityMapId;

                    SingletonMonoBehaviour<CoolTimeManager>.Instance.RegisterCityDelay();

                    // Started as a coroutine because StartStandByEffect waits for the end of the
                    // frame before it spawns anything.
                    StartCoroutine(StartStandByEffect(owner));
                }
                else
                {
                    sceneController.WaitForEventEnd(owner.GridNo, owner.ColumnNo, GameSettings.EVENT_AREA1_CITY_EVENT);
                }
            }
            else
            {
                // The city is already recorded: once it has appeared it is shown, and otherwise it
                // stays hidden with the stand-by effect running.
                if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT))
                {
                    bool isAlreadyAppeared = SingletonMonoBehaviour<UserDataManager>.Instance.GetAlreadyAppearFlagOfCity(cityMapId);

                    if (!isAlreadyAppeared)
                    {
                        owner.InactivateSelfAndSub();
                        StartCoroutine(StartStandByEffect(owner));
                    }
                    else
                    {
                        owner.ActivateSelfAndSub();
                    }
                }
                else
                {
                    sceneController.WaitForEventEnd(owner.GridNo, owner.ColumnNo, GameSettings.EVENT_AREA1_CITY_EVENT);
                }
            }
        }
    }

    /// <summary>
    /// Reveals a city group. The city id from GameSettings.AREA6_EVENT_CITY_ID starts its event and
    /// appears at once; any other city gets the delayed reveal, which also stops its stand-by
    /// effect.
    /// </summary>
    public void SetCityObjectBaseAppear(int ownerGridNo, int ownerColumnNo)
    {
        var owner = GetObjectTileController(ownerGridNo, ownerColumnNo);

        if (owner.CityMapId == GameSettings.AREA6_EVENT_CITY_ID)
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(GameSettings.EVENT_AREA6_CITY_EVENT);
            owner.ActivateSelfAndSub();
        }
        else
        {
            StartCoroutine(ShowObjectBaseWithDelay(owner));

        }
    }

    /// <summary>
    /// Same flow as SetCityObjectBase, but for ruins: the first encounter after the ruin event
    /// records and saves the ruin, registers a dig, and reveals it after a delay; a recorded ruin
    /// is shown directly.
    /// </summary>
    public void SetRuinObjectBaseAppear(int ownerGridNo, int ownerColumnNo)
    {
        var owner = GetObjectTileController(ownerGridNo, ownerColumnNo);
        int ruinId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), owner.ObjectBaseId);

        if (ruinId > 0)
        {
            // Only a ruin id above 0 is handled; any other id leaves the group as it is.
            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistUserRuinData(ruinId))
            {
                if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_RUIN_EVENT))
                {
                    var userRuinData = new UserRuinData(ruinId, owner.ObjectBaseOwnerGridNo, owner.ObjectBaseOwnerColumnNo);

                    SingletonMonoBehaviour<UserDataManager>.Instance.SetUserRuinData(userRuinData);
                    SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
                    SingletonMonoBehaviour<CoolTimeManager>.Instance.RegisterRuinDig();

                    StartCoroutine(ShowObjectBaseWithDelay(owner));
                }
                else
                {
                    sceneController.WaitForEventEnd(owner.GridNo, owner.ColumnNo, GameSettings.EVENT_AREA1_RUIN_EVENT);
                }
            }
            else
            {
                if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_RUIN_EVENT))
                {
                    owner.ActivateSelfAndSub();
                }
                else
                {
                    sceneController.WaitForEventEnd(owner.GridNo, owner.ColumnNo, GameSettings.EVENT_AREA1_RUIN_EVENT);
                }
            }
        }
    }

    /// <summary>
    /// Shows a product group with no delay and no effect. The owner coordinates must resolve to a
    /// tile.
    /// </summary>
    public void SetProductObjectBaseAppear(int ownerGridNo, int ownerColumnNo)
    {
        var owner = GetObjectTileController(ownerGridNo, ownerColumnNo);

        owner.ActivateSelfAndSub();
    }

    /// <summary>
    /// Reads the top-edge list of the map whose id is mapId - 3. Ids of 3 or less return false; for
    /// example, mapId 7 checks map 4.
    /// </summary>
    private bool CheckTopEdgeListOfMapBelow(int mapId, int columnNo)
    {
        if (mapId <= 3)
        {
            return false;
        }

        int targetMapId = mapId - 3;

        return SingletonMonoBehaviour<UserDataManager>.Instance.ExistColumnNoInTopEdgeList(targetMapId, columnNo);
    }

    /// <summary>
    /// Reads the right-edge list of the map with id mapId - 1. It returns false for mapId 1 or
    /// less, and when (mapId - 1) % 3 is 0. For example, mapId 4 gives 3 % 3 = 0 and returns false,
    /// while mapId 5 gives 1 and checks map 4.
    /// </summary>
    private bool CheckRightEdgeListOfMapOnTheLeft(int mapId, int gridNo)
    {
        if (mapId <= 1)
        {
            return false;
        }

        int remainedMapNo = ((mapId - 1) % 3);

        if (remainedMapNo == 0)
        {
            return false;
        }

        int targetMapId = mapId - 1;

        return SingletonMonoBehaviour<UserDataManager>.Instance.ExistGridNoInRightEdgeList(targetMapId, gridNo);
    }

    /// <summary>
    /// Shows or hides the rebirth icon on one tile of the group. When shown, the product's item
    /// sprite is used, or null when the item id is 0.
    /// </summary>
    public void SwitchRebirthObjectIcon(BaseObjectTileController owner, bool show, int productId = -1)
    {
        BaseObjectTileController target = null;

        if (owner.IsObjectBaseConnected())
        {
            var connectedTileList = new List<BaseObjectTileController>(owner.GetSubObjectBaseList());
            connectedTileList.Add(owner);

            // For a group, the icon tile takes the smallest GridNo and the largest ColumnNo of the
            // owner and its base subs. For example, cells spanning grids 4–5 and columns 7–8 pick
            // (4, 8).
            int minGridNo = connectedTileList.Min(o => o.GridNo);
            int maxColumnNo = connectedTileList.Max(o => o.ColumnNo);
            target = GetObjectTileController(minGridNo, maxColumnNo);
        }
        else
        {
            target = owner;
        }

        if (show)
        {
            int itemId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetProductItemId(productId);
            target.ShowRebirthObjectEnableIcon(itemId == 0 ? null : SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemId));
        }
        else
        {
            target.HideRebirthObjectEnableIcon();
        }
    }

    /// <summary>
    /// Replaces a city group's base layer with the next city's layout, loaded from master data with
    /// the city flag. The layout is placed from the group's smallest grid and column, copied into
    /// tempSavedMapData, and then saved.
    /// </summary>
    public void MakeCityGrow(int nextCityId, int ownerGridNo, int ownerColumnNo)
    {
        var owner = GetObjectTileController(ownerGridNo, ownerColumnNo);
        var mapData = SingletonMonoBehaviour<MasterDataManager>.Instance.LoadMapMasterData(nextCityId, false, true);

        if (mapData != null)
        {
            // DefaultIfEmpty keeps Min from throwing when there are no subs. The check below makes
            // sure the owner's own row counts too, so the anchor is the group's top-left cell in
            // grid numbers.
            int minGridNo = owner.GetSubObjectBaseList().Select(o => o.GridNo).DefaultIfEmpty(ownerGridNo).Min();

            if (minGridNo > ownerGridNo)
            {
                minGridNo = ownerGridNo;
            }

            int minColumnNo = owner.GetSubObjectBaseList().Select(o => o.ColumnNo).DefaultIfEmpty(ownerColumnNo).Min();

            if (minColumnNo > ownerColumnNo)
            {
                minColumnNo = ownerColumnNo;
            }

            // Layout row i and column j land at anchor + (i, j). For example, with an anchor of
            // (10, 4), layout cell (1, 2) writes to (11, 6). Every such cell must exist, because
            // the result is used without a null check.
            for (int i = 0; i < mapData.mapGridList.Count; i++)
            {
                var mapGrid = mapData.mapGridList[i];
                var columnList = mapGrid.mapColumnList;

                for (int j = 0; j < columnList.Count; j ++)
                {
                    var mapColumn = columnList[j];
                    var objectTile = GetObjectTileController(minGridNo + i, minColumnNo + j);

                    objectTile.SetObjectBaseInfo(mapColumn.objectBaseId, mapColumn.objectBaseRotationZ,
                                                 SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(GetMapId(), mapColumn.objectBaseId));

                    // The saved-map cell is updated alongside the tile, so the next load shows the
                    // grown city.
                    var targetMapGrid = tempSavedMapData.mapGridList.First(o => o.gridNo == objectTile.GridNo);
                    var targetMapColumn = targetMapGrid.mapColumnList.First(o => o.columnNo == objectTile.ColumnNo);

                    targetMapColumn.objectBaseId = mapColumn.objectBaseId;
                    targetMapColumn.objectBaseRotationZ = mapColumn.objectBaseRotationZ;
                }
            }

            SingletonMonoBehaviour<SavedMapManager>.Instance.SaveSavedMapData(tempSavedMapData);
        }
    }
    /// <summary>
    /// Shows the group at the vending machine's current cell, taken from user data.
    /// </summary>
    public void ShowVendingMachine()
    {
        var vendingMachineData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserVendingMachineData();
        var owner = GetObjectTileController(vendingMachineData.currentGridNo, vendingMachineData.currentColumnNo);
        
        owner.ActivateSelfAndSub();
    }

    /// <summary>
    /// Reveal sequence: it spawns the emergence effect at the group's centre, plays the sound,
    /// stops any stand-by effect for the owner's CityMapId, waits 0.5 seconds, and then activates
    /// the group.
    /// </summary>
    private IEnumerator ShowObjectBaseWithDelay(BaseObjectTileController owner)
    {
        var connectedTileList = new List<BaseObjectTileController>(owner.GetSubObjectBaseList());
        connectedTileList.Add(owner);

        var effectPos = (Vector2)GameCommon.GetConnectedObjectCenterPosition(connectedTileList);

        SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnGameEffect(GameEffectType.Emergence, effectPos, 2.0f);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Appear);

        StopStandByEffect(owner.CityMapId);

        yield return new WaitForSeconds(0.5f);

        owner.ActivateSelfAndSub();
    }

    private IEnumerator StartStandByEffect(BaseObjectTileController owner)
    {
        // Waits until the end of the frame before it checks and spawns.
        yield return new WaitForEndOfFrame();

        // Skipped when an effect for this city id already exists, or for the special city id from
        // GameSettings.AREA6_EVENT_CITY_ID.
        if (!cityStandByEffectDic.ContainsKey(owner.CityMapId) && owner.CityMapId != GameSettings.AREA6_EVENT_CITY_ID)
        {
            var connectedTileList = new List<BaseObjectTileController>(owner.GetSubObjectBaseList());
            connectedTileList.Add(owner);

            var effectPos = (Vector2)GameCommon.GetConnectedObjectCenterPosition(connectedTileList);
            var effectTransform = SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnGameEffect(GameEffectType.EmergenceStandBy, effectPos);

            cityStandByEffectDic.Add(owner.CityMapId, effectTransform);
        }
    }

    /// <summary>
    /// Does nothing for a city id with no effect. Otherwise it despawns the effect at once and
    /// removes its entry, so the city can get a new one later.
    /// </summary>
    private void StopStandByEffect(int cityId)
    {
        if (cityStandByEffectDic.ContainsKey(cityId))
        {
            SingletonMonoBehaviour<EffectPoolManager>.Instance.DespawnGameEffect(cityStandByEffectDic[cityId], 0.0f);
            cityStandByEffectDic.Remove(cityId);
        }
    }

    /// <summary>
    /// Split-map edit load: it reads master data with the split flag, or creates and saves a blank
    /// size.x by size.y map. It then sizes the object parent to TILE_SIZE times the column count of
    /// row 0 by TILE_SIZE times the row count.
    /// </summary>
    private void LoadSplitObjectTileMapFromMaster(int mapId, Vector2Int size)
    {
        DestroyChildren(objectTileParent);

        MapData mapData = SingletonMonoBehaviour<MasterDataManager>.Instance.LoadMapMasterData(mapId, true);

        if (mapData != null)
        {
            CreateSplitObjectTileMap(mapData);

            sceneController.SetSavedMapData(mapData);

            tempSavedMapData = mapData;
        }
        else
        {
            tempSavedMapData = new MapData();

            tempSavedMapData.mapId = mapId;

            CreateNewSplitObjectTileMap(mapId, size);
        }

        // Row 0 must exist, because indexing an empty list throws. A map of 4 columns and 3 rows
        // gives a size of TILE_SIZE * 4 by TILE_SIZE * 3.
        int rectWidth = tempSavedMapData.mapGridList[0].mapColumnList.Count;
        int rectHeight = tempSavedMapData.mapGridList.Count;

        objectTileParent.GetComponent<RectTransform>().sizeDelta = new Vector2(GameSettings.TILE_SIZE * rectWidth, GameSettings.TILE_SIZE * rectHeight);
    }

    /// <summary>
    /// Like CreateNewMapObjectTileMap, but the size comes from the caller, only the edit prefab is
    /// used, the ground image is shown, and the map is saved with the split flag.
    /// </summary>
    private void CreateNewSplitObjectTileMap(int mapId, Vector2Int size)
    {
        Debug.Log("Create new split object tile map.");

        for (int i = 0; i < size.y; i++)
        {
            var rowGrid = Instantiate(rowGridPrefab);
            rowGrid.transform.SetParent(objectTileParent);
            rowGrid.transform.localPosition = Vector3.zero;
            rowGrid.transform.localScale = Vector2.one;

            var mapGrid = new MapGrid();
            mapGrid.gridNo = i;

            for (int j = 0; j < size.x; j++)
            {
                var obj = Instantiate(mapEditObjectTilePrefab);
                obj.transform.SetParent(rowGrid.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector2.one;

                var objectTile = obj.GetComponent<BaseObjectTileController>();
                objectTile.TileMapManager = this;
                objectTile.SetCommonParams(i, j, 0);
                objectTile.TileType = TileType.Default;
                objectTile.SetObjectBaseInfo(0, 0.0f, null);
                objectTile.SetObjectInfo(0, 0.0f, null);
                objectTile.InitObjectBaseConnectionParams();
                objectTile.InitObjectConnectionParams();
                objectTile.InitSplitMapParams();
                objectTile.InitCityMapParams();
                objectTile.SetGroundImageVisibility(true);

                objectTileList.Add(objectTile);

                MapColumn column = new MapColumn(j);

                mapGrid.mapColumnList.Add(column);
            }

            tempSavedMapData.mapGridList.Add(mapGrid);
        }

        sceneController.SetSavedMapData(tempSavedMapData);

        SingletonMonoBehaviour<MasterDataManager>.Instance.SaveMapMasterData(mapId, tempSavedMapData, true);
    }

    /// <summary>
    /// Rebuilds a split map for editing. Rows and columns follow the data's own counts, each cell's
    /// base layer is erased and only the object layer is loaded, and object sub lists are rebuilt
    /// at the end.
    /// </summary>
    private void CreateSplitObjectTileMap(MapData mapData)
    {
        Debug.Log("Load split object tile map (mapId = " + (mapData.mapId == 0 ? "TestMap" : mapData.mapId.ToString()) + ").");

        for (int i = 0; i < mapData.mapGridList.Count; i++)
        {
            var rowGrid = Instantiate(rowGridPrefab);
            rowGrid.transform.SetParent(objectTileParent);
            rowGrid.transform.localPosition = Vector3.zero;
            rowGrid.transform.localScale = Vector2.one;

            for (int j = 0; j < mapData.mapGridList[i].mapColumnList.Count; j++)
            {
                var obj = Instantiate(mapEditObjectTilePrefab);
                obj.transform.SetParent(rowGrid.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector2.one;

                var objectTile = obj.GetComponent<BaseObjectTileController>();
                objectTile.TileMapManager = this;
                // GridNo and ColumnNo come from the loop indices, and the lookup below matches on
                // them, so a row whose gridNo differs from its position gets a different row's
                // data.
                objectTile.SetCommonParams(i, j, 0);
                objectTile.TileType = TileType.Default;
                objectTile.ClearSubObjectBaseList();
                objectTile.ClearSubObjectList();

                var mapGrid = mapData.mapGridList.FirstOrDefault(o => o.gridNo == objectTile.GridNo);

                if (mapGrid != null)
                {
                    var mapColumn = mapGrid.mapColumnList.FirstOrDefault(o => o.columnNo == objectTile.ColumnNo);

                    if (mapColumn != null)
                    {
                        objectTile.ObjectBaseController.EraseObjectBase();

                        int objectId = mapColumn.objectId;

                        // Sprites come from the edit controller's areaId rather than GetMapId. The
                        // as-cast gives null when the scene controller is not a
                        // SplitMapEditSceneController.
                        MapEditSceneController editController = sceneController as SplitMapEditSceneController;
                        var objectSprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(editController.areaId, objectId);

                        float objectRotationZ = mapColumn.objectRotationZ;

                        objectTile.SetObjectTileStatus(objectId, objectSprite, objectRotationZ);
                        objectTile.SetObjectBaseConnectionParams(mapColumn.objectBaseConnectionType,
                                                                 mapColumn.objectBaseOwnerGridNo,
                                                                 mapColumn.objectBaseOwnerColumnNo);
                        objectTile.SetObjectConnectionParams(mapColumn.objectConnectionType,
                                                             mapColumn.objectOwnerGridNo,
                                                             mapColumn.objectOwnerColumnNo);
                        objectTile.SetSplitMapInfo(mapColumn.splitMapId,
                                                   mapColumn.splitMapLocalGridNo,
                                                   mapColumn.splitMapLocalColumnNo);
                        objectTile.SetGroundImageVisibility(true);
                    }
                }

                objectTileList.Add(objectTile);
            }
        }

        // The owners are collected after every cell exists, so each sub can be matched to its
        // owner.
        BaseObjectTileController[] connectedObjectList = objectTileList.Where(o => o.ObjectConnectionType == ConnectionType.Owner).ToArray();

        foreach (var owner in connectedObjectList)
        {
            owner.SetSubObjectList(GetSubObjectTileList(owner));
        }
    }

    /// <summary>
    /// Stamps a split map onto the grid with its top-left at objectTile. Each cell's object layer
    /// is replaced and successCallback runs for each target; if the id is 0 or less, or the data is
    /// missing, only failedCallback runs.
    /// </summary>
    public void LoadSplitObjectTileMap(BaseObjectTileController objectTile, int splitMapId, Action<BaseObjectTileController> successCallback, Action failedCallback)
    {
        var mapData = splitMapId > 0 ? SingletonMonoBehaviour<MasterDataManager>.Instance.LoadMapMasterData(splitMapId, true) : null;
        if (mapData != null)
        {
            for (int i = 0; i < mapData.mapGridList.Count; i ++)
            {
                var mapGrid = mapData.mapGridList[i];
                var columnList = mapGrid.mapColumnList;

                for (int j = 0; j < columnList.Count; j ++)
                {
                    var mapColumn = columnList[j];
                    BaseObjectTileController target = null;

                    // Cell (0, 0) is the tile passed in; the other cells are found at an offset
                    // from it and must lie inside the grid.
                    if (i == 0 && j == 0)
                    {
                        target = objectTile;
                    }
                    else
                    {
                        target = GetObjectTileController(objectTile.GridNo + i, objectTile.ColumnNo + j);
                    }

                    InitObjectParams(target);

                    target.SetObjectInfo(mapColumn.objectId, mapColumn.objectRotationZ,
                                         SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(GetMapId(), mapColumn.objectId));
                    // Owner coordinates in split data are relative, so they are offset by the
                    // anchor. For example, anchor (10, 20) with stored owner (0, 1) becomes (10,
                    // 21).
                    target.SetObjectConnectionParams(mapColumn.objectConnectionType,
                                                     objectTile.GridNo + mapColumn.objectOwnerGridNo,
                                                     objectTile.ColumnNo + mapColumn.objectOwnerColumnNo);
                    target.SetSplitMapInfo(mapColumn.splitMapId, mapColumn.splitMapLocalGridNo, mapColumn.splitMapLocalColumnNo);

                    if (successCallback != null)
                    {
                        successCallback(target);
                    }
                }
            }

            // All owners on the grid are refreshed, not only those just stamped, because a stamp
            // can overwrite cells that belonged to other groups.
            BaseObjectTileController[] connectedObjectList = objectTileList.Where(o => o.ObjectConnectionType == ConnectionType.Owner).ToArray();

            foreach (var owner in connectedObjectList)
            {
                owner.SetSubObjectList(GetSubObjectTileList(owner));
            }
        }
        else
        {
            if (failedCallback != null)
            {
                failedCallback();
            }
        }
    }

    /// <summary>
    /// City-map edit load, the counterpart of LoadSplitObjectTileMapFromMaster; it uses the city
    /// flag, and row 0 must exist for the sizing below.
    /// </summary>
    private void LoadCityObjectTileMapFromMaster(int mapId, Vector2Int size)
    {
        DestroyChildren(objectTileParent);

        MapData mapData = SingletonMonoBehaviour<MasterDataManager>.Instance.LoadMapMasterData(mapId, false, true);

        if (mapData != null)
        {
            CreateCityObjectTileMap(mapData);

            sceneController.SetSavedMapData(mapData);

            tempSavedMapData = mapData;
        }
        else
        {
            tempSavedMapData = new MapData();

            tempSavedMapData.mapId = mapId;

            CreateNewCityObjectTileMap(mapId, size);
        }

        int rectWidth = tempSavedMapData.mapGridList[0].mapColumnList.Count;
        int rectHeight = tempSavedMapData.mapGridList.Count;

        objectTileParent.GetComponent<RectTransform>().sizeDelta = new Vector2(GameSettings.TILE_SIZE * rectWidth, GameSettings.TILE_SIZE * rectHeight);
    }

    private void CreateNewCityObjectTileMap(int mapId, Vector2Int size)
    {
        Debug.Log("Create new city object tile map.");

        for (int i = 0; i < size.y; i++)
        {
            var rowGrid = Instantiate(rowGridPrefab);
            rowGrid.transform.SetParent(objectTileParent);
            rowGrid.transform.localPosition = Vector3.zero;
            rowGrid.transform.localScale = Vector2.one;

            var mapGrid = new MapGrid();
            mapGrid.gridNo = i;

            for (int j = 0; j < size.x; j++)
            {
                var obj = Instantiate(mapEditObjectTilePrefab);
                obj.transform.SetParent(rowGrid.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector2.one;

                var objectTile = obj.GetComponent<BaseObjectTileController>();
                objectTile.TileMapManager = this;
                objectTile.SetCommonParams(i, j, 0);
                objectTile.TileType = TileType.Default;
                objectTile.SetObjectBaseInfo(0, 0.0f, null);
                objectTile.SetObjectInfo(0, 0.0f, null);
                objectTile.InitObjectBaseConnectionParams();
                objectTile.InitObjectConnectionParams();
                objectTile.InitSplitMapParams();
                objectTile.InitCityMapParams();
                objectTile.SetGroundImageVisibility(true);

                objectTileList.Add(objectTile);

                MapColumn column = new MapColumn(j);

                mapGrid.mapColumnList.Add(column);
            }

            tempSavedMapData.mapGridList.Add(mapGrid);
        }

        sceneController.SetSavedMapData(tempSavedMapData);

        // The blank city map is saved under the city flag so the next load finds it.
        SingletonMonoBehaviour<MasterDataManager>.Instance.SaveMapMasterData(mapId, tempSavedMapData, false, true);
    }

    /// <summary>
    /// Rebuilds a city map for editing. Each cell's object layer is erased and only the base layer
    /// and its base connections are loaded, with object, split and city parameters reset; base sub
    /// lists are rebuilt at the end.
    /// </summary>
    private void CreateCityObjectTileMap(MapData mapData)
    {
        Debug.Log("Load city object tile map (mapId = " + (mapData.mapId == 0 ? "TestMap" : mapData.mapId.ToString()) + ").");

        for (int i = 0; i < mapData.mapGridList.Count; i++)
        {
            var rowGrid = Instantiate(rowGridPrefab);
            rowGrid.transform.SetParent(objectTileParent);
            rowGrid.transform.localPosition = Vector3.zero;
            rowGrid.transform.localScale = Vector2.one;

            for (int j = 0; j < mapData.mapGridList[i].mapColumnList.Count; j++)
            {
                var obj = Instantiate(mapEditObjectTilePrefab);
                obj.transform.SetParent(rowGrid.transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector2.one;

                var objectTile = obj.GetComponent<BaseObjectTileController>();
                objectTile.TileMapManager = this;
                objectTile.SetCommonParams(i, j, 0);
                objectTile.TileType = TileType.Default;
                objectTile.ClearSubObjectBaseList();
                objectTile.ClearSubObjectList();

                var mapGrid = mapData.mapGridList.FirstOrDefault(o => o.gridNo == objectTile.GridNo);

                if (mapGrid != null)
                {
                    var mapColumn = mapGrid.mapColumnList.FirstOrDefault(o => o.columnNo == objectTile.ColumnNo);

                    if (mapColumn != null)
                    {
                        objectTile.ObjectController.EraseObject();

                        int objectBaseId = mapColumn.objectBaseId;

                        // The sprite lookup uses the city edit controller's areaId; this needs the
                        // scene controller to be a CityMapEditSceneController, or the cast yields
                        // null.
                        MapEditSceneController editController = sceneController as CityMapEditSceneController;
                        var objectBaseSprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(editController.areaId, objectBaseId);

                        float objectBaseRotationZ = mapColumn.objectBaseRotationZ;

                        objectTile.SetObjectTileStatus(objectBaseId, objectBaseSprite, objectBaseRotationZ);
                        objectTile.SetObjectBaseConnectionParams(mapColumn.objectBaseConnectionType,
                                                                 mapColumn.objectBaseOwnerGridNo,
                                                                 mapColumn.objectBaseOwnerColumnNo);
                        objectTile.InitObjectConnectionParams();
                        objectTile.InitSplitMapParams();
                        objectTile.InitCityMapParams();
                        objectTile.SetGroundImageVisibility(true);
                    }
                }

                objectTileList.Add(objectTile);
            }
        }

        // Where is lazy and objectTileList is not changed inside the loop, so it can be enumerated
        // directly.
        foreach (var owner in objectTileList.Where(o => o.ObjectBaseConnectionType == ConnectionType.Owner))
        {
            owner.SetSubObjectBaseList(GetSubObjectBaseTileList(owner));
        }
    }

    /// <summary>
    /// Passes clicks on to the scene controller; a click before initialisation is ignored.
    /// </summary>
    public void OnClickObjectTile(BaseObjectTileController objectTile)
    {
        if (sceneController != null)
        {
            sceneController.OnClickObjectTile(objectTile);
        }
    }

    /// <summary>
    /// Needs sceneController to be set; before any InitializeAndLoad call this throws.
    /// </summary>
    public int GetMapId()
    {
        return sceneController.GetMapId();
    }

    /// <summary>
    /// The bounds use GRID_SIZE_H and GRID_SIZE_W even for split and city grids. Out-of-range or
    /// unknown cells return null, and the search is a linear scan.
    /// </summary>
    public BaseObjectTileController GetObjectTileController(int gridNo, int columnNo)
    {
        if (gridNo < 0 || gridNo >= GameSettings.GRID_SIZE_H)
        {
            return null;
        }

        if (columnNo < 0 || columnNo >= GameSettings.GRID_SIZE_W)
        {
            return null;
        }

        return objectTileList.Find(o => o.GridNo == gridNo && o.ColumnNo == columnNo);
    }

    /// <summary>
    /// Collects the object-layer subs whose stored owner cell is this owner's cell. The owner
    /// itself is not included.
    /// </summary>
    public List<BaseObjectTileController> GetSubObjectTileList(BaseObjectTileController owner)
    {
        return objectTileList.Where(o => o.ObjectConnectionType == ConnectionType.Sub
                                      && o.ObjectOwnerGridNo == owner.GridNo
                                      && o.ObjectOwnerColumnNo == owner.ColumnNo).ToList();
    }

    /// <summary>
    /// Same as GetSubObjectTileList but for the base layer and its owner fields.
    /// </summary>
    public List<BaseObjectTileController> GetSubObjectBaseTileList(BaseObjectTileController owner)
    {
        return objectTileList.Where(o => o.ObjectBaseConnectionType == ConnectionType.Sub
                                      && o.ObjectBaseOwnerGridNo == owner.GridNo
                                      && o.ObjectBaseOwnerColumnNo == owner.ColumnNo).ToList();
    }

    /// <summary>
    /// Counts tiles that have an object whose id master data does not mark as home.
    /// </summary>
    public int GetRubbleCount()
    {
        int rubbleCount = 0;

        foreach (var tile in objectTileList)
        {
            if (tile.IsObject())
            {
                if (!SingletonMonoBehaviour<MasterDataManager>.Instance.IsHome(GetMapId(), tile.ObjectId))
                {
                    rubbleCount++;
                }
            }
        }

        return rubbleCount;
    }

    /// <summary>
    /// Runs one batch of connected actions. It resets the batch lists, lets each target act, and
    /// saves the map, but with withBomb only on the last bomb target. It then rebuilds the affected
    /// groups' sub lists, ends each saved tile's action, and drops the split-data cache.
    /// </summary>
    public void DoConnectedAction(List<BaseObjectTileController> targets, bool withBomb = false, bool lastBombTarget = false)
    {
        savedTile.Clear();
        forceSkipList.Clear();

        foreach (var item in targets)
        {
            item.DoConnectedAction();
        }

        if (withBomb)
        {
            if (lastBombTarget)
            {
                SingletonMonoBehaviour<SavedMapManager>.Instance.SaveSavedMapData(tempSavedMapData);
            }
        }
        else
        {
            SingletonMonoBehaviour<SavedMapManager>.Instance.SaveSavedMapData(tempSavedMapData);
        }

        // An owner rebuilds its own list, and a sub rebuilds its owner's list. EndAction runs only
        // after that rebuild.
        foreach (var item in savedTile)
        {
            if (item.ObjectConnectionType == ConnectionType.Owner)
            {
                item.SetSubObjectList(GetSubObjectTileList(item));
            }
            else
            {
                // A sub's owner cell must resolve here, because target is used without a null
                // check.
                BaseObjectTileController target = GetObjectTileController(item.ObjectOwnerGridNo, item.ObjectOwnerColumnNo);
                target.SetSubObjectList(GetSubObjectTileList(target));
            }

            item.EndAction();
        }

        // Clearing the cache makes the next batch reload split data for its own owner.
        loadedMapData = null;
    }

    public void SetSavedTileList(BaseObjectTileController tile)
    {
        savedTile.Add(tile);
    }

    /// <summary>
    /// Duplicate tiles are ignored, so each tile is in the list at most once.
    /// </summary>
    public void SetForceSkipList(BaseObjectTileController tile)
    {
        if (!forceSkipList.Contains(tile))
        {
            forceSkipList.Add(tile);
        }
    }

    public bool ForceSkip(BaseObjectTileController tile)
    {
        return forceSkipList.Contains(tile);
    }

    /// <summary>
    /// After an action, a connected tile gets its object layer back from the owner's split map at
    /// the tile's split-local cell, placed from the group's top-left, while an unconnected tile is
    /// emptied. The result goes into tempSavedMapData, which is written now or left for a later
    /// save.
    /// </summary>
    public void UpdateMapDataAfterAction(BaseObjectTileController objectTile, bool saveImmediately)
    {
        if (objectTile.IsObjectConnected())
        {
            BaseObjectTileController owner = null;

            if (objectTile.ObjectConnectionType == ConnectionType.Owner)
            {
                owner = objectTile;
            }
            else
            {
                owner = GetObjectTileController(objectTile.ObjectOwnerGridNo, objectTile.ObjectOwnerColumnNo);
            }

            // Loaded once per batch from the first owner that needs it, so every later call in the
            // same batch reads that split map.
            if (loadedMapData == null)
            {
                loadedMapData = SingletonMonoBehaviour<MasterDataManager>.Instance.LoadMapMasterData(owner.SplitMapId, true);
            }

            // The split-local grid and column numbers index the split data by list position, not
            // by number.
            var mapColumn = loadedMapData.mapGridList[objectTile.SplitMapLocalGridNo].mapColumnList[objectTile.SplitMapLocalColumnNo];

            // The anchor is the smallest grid and column of the owner and its subs. For example, a
            // group spanning (6, 3) to (7, 4) has anchor (6, 3), and a stored owner offset of (0,
            // 1) gives (6, 4).
            int minBaseGridNo = owner.GetSubObjectList().Count > 0 ? owner.GetSubObjectList().Min(o => o.GridNo) : owner.GridNo;

            if (minBaseGridNo > owner.GridNo)
            {
                minBaseGridNo = owner.GridNo;
            }

            int minBaseColumnNo = owner.GetSubObjectList().Count > 0 ? owner.GetSubObjectList().Min(o => o.ColumnNo) : owner.ColumnNo;

            if (minBaseColumnNo > owner.ColumnNo)
            {
                minBaseColumnNo = owner.ColumnNo;
            }

            // The tile is reset before the new values are set, so no old connection or split
            // values remain.
            InitObjectParams(objectTile);

            objectTile.SetObjectInfo(mapColumn.objectId, mapColumn.objectRotationZ,
                                     SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(GetMapId(), mapColumn.objectId));
            objectTile.SetObjectConnectionParams(mapColumn.objectConnectionType,
                                                 minBaseGridNo + mapColumn.objectOwnerGridNo,
                                                 minBaseColumnNo + mapColumn.objectOwnerColumnNo);
            objectTile.SetSplitMapInfo(mapColumn.splitMapId, mapColumn.splitMapLocalGridNo, mapColumn.splitMapLocalColumnNo);
        }
        else
        {
            InitObjectParams(objectTile);
        }

        // Only object-layer fields are copied back into the saved cell; base-layer fields are not
        // touched.
        ModifyValuesToSave(objectTile);

        if (saveImmediately)
        {
            SingletonMonoBehaviour<SavedMapManager>.Instance.SaveSavedMapData(tempSavedMapData);
        }
    }

    /// <summary>
    /// Empties the object layer and its connection and split fields; the base layer is kept.
    /// </summary>
    public void InitObjectParams(BaseObjectTileController objectTile)
    {
        objectTile.SetObjectInfo(0, 0.0f, null);
        objectTile.InitObjectConnectionParams();
        objectTile.InitSplitMapParams();
    }

    private void ModifyValuesToSave(BaseObjectTileController objectTile)
    {
        // First throws when the cell is missing from tempSavedMapData.
        var mapGrid = tempSavedMapData.mapGridList.First(o => o.gridNo == objectTile.GridNo);
        var mapColumn = mapGrid.mapColumnList.First(o => o.columnNo == objectTile.ColumnNo);

        mapColumn.objectId = objectTile.ObjectId;
        mapColumn.objectRotationZ = objectTile.ObjectRotationZ;
        mapColumn.objectConnectionType = objectTile.ObjectConnectionType;
        mapColumn.objectOwnerGridNo = objectTile.ObjectOwnerGridNo;
        mapColumn.objectOwnerColumnNo = objectTile.ObjectOwnerColumnNo;
        mapColumn.splitMapId = objectTile.SplitMapId;
        mapColumn.splitMapLocalGridNo = objectTile.SplitMapLocalGridNo;
        mapColumn.splitMapLocalColumnNo = objectTile.SplitMapLocalColumnNo;
    }

    /// <summary>
    /// Shows or hides the object layer on every tile, then re-runs SetObjectBaseActiveCondition for
    /// each tile, so a group's owner is checked once for each of its tiles.
    /// </summary>
    public void SwitchObjectLayerVisibility(bool show)
    {
        foreach (var tile in objectTileList)
        {
            if (show)
            {
                tile.ObjectController.Activate();
            }
            else
            {
                tile.ObjectController.Inactivate();
            }

            SetObjectBaseActiveCondition(tile, false);
        }
    }
}
