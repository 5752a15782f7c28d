/*
 * One cell of the tile map, with a lower base layer and an upper object layer, plus the cell's map
 * position, height and links for objects spanning several cells. A multi-cell group has an owner
 * tile that holds the list of its sub tiles; each sub tile stores the owner's grid and column.
 * CheckNextTileType runs a recursive four-way flood fill. It marks reachable cells Checked and
 * stops at rubble, which becomes Breakable and highlights its connected group. SetObjectTileStatus
 * places an ID on the right layer or erases the top visible one. The effect and icon hooks do
 * nothing here and are meant for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class BaseObjectTileController : MonoBehaviour
{
    /// <summary>
    /// The base layer sits under objectCon; its visibility is recomputed whenever the object layer
    /// changes.
    /// </summary>
    [SerializeField] protected ObjectBaseController objectBaseCon;
    [SerializeField] protected ObjectController objectCon;
    /// <summary>
    /// Assigned through the TileMapManager setter; most methods below call it, so it must be set
    /// before they run.
    /// </summary>
    protected TileMapManager tileMapManager;
    protected ConnectionType objectBaseConnectionType;
    /// <summary>
    /// Zero when unconnected (see InitObjectBaseConnectionParams), so check the connection type
    /// before trusting these coordinates.
    /// </summary>
    protected int objectBaseOwnerGridNo;
    protected int objectBaseOwnerColumnNo;

    /// <summary>
    /// Filled only on the owner tile of a group; ActivateSelfAndSub and InactivateSelfAndSub walk
    /// it.
    /// </summary>
    protected List<BaseObjectTileController> subObjectBaseList = new List<BaseObjectTileController>(); //オブジェクトベースの親が接続するオブジェクトベース 
    
    protected ConnectionType objectConnectionType;
    protected int objectOwnerGridNo;
    protected int objectOwnerColumnNo;
    
    protected List<BaseObjectTileController> subObjectList = new List<BaseObjectTileController>(); //オブジェクトの親が接続するオブジェクト 

    protected int splitMapId; //分割マップ番号 分割マップの判定値
    /// <summary>
    /// -1 means the tile has no place in a split map; InitSplitMapParams restores this.
    /// </summary>
    protected int splitMapLocalGridNo = -1; // 分割マップ番号に対してのグリッド番号
    protected int splitMapLocalColumnNo = -1; // 分割マップ番号に対してのカラム番号

    /// <summary>
    /// Stays -1 until SetCommonParams runs.
    /// </summary>
    protected int gridNo = -1; // 全体マップの行の番号
    protected int columnNo = -1; // 全体マップの列の番号
    protected int cityMapId; //都市専用の番号
    protected int height; //高さ
    protected TileType tileType;

    /// <summary>
    /// OnClick ignores the click while this is true; OnBeginTap clears it at the start of each
    /// touch.
    /// </summary>
    protected bool startLongTap;

    public TileMapManager TileMapManager
    {
        set { tileMapManager = value; }
    }

    #region ObjectBaseTile

    public ObjectBaseController ObjectBaseController => objectBaseCon;

    public int ObjectBaseId => objectBaseCon.ObjectId;

    public float ObjectBaseRotationZ => objectBaseCon.RotationZ;

    public Sprite ObjectBaseImageSprite => objectBaseCon.ObjectImage.sprite;
    /// <summary>
    /// ObjectBaseのステータスを変更する。
    /// </summary>
    /// <param name="id"></param>
    /// <param name="rotationZ"></param>
    /// <param name="sprite"></param>
    public void SetObjectBaseInfo(int id = 0, float rotationZ = 0, Sprite sprite = null)
    {
        objectBaseCon.SetObjectBaseStatus(id, sprite, rotationZ);
    }
    
    #endregion

    #region ObjectTile

    public ObjectController ObjectController => objectCon;

    public int ObjectId => objectCon.ObjectId;

    public float ObjectRotationZ => objectCon.RotationZ;

    public Sprite ObjectImageSprite => objectCon.ObjectImage.sprite;

    /// <summary>
    /// Same argument reordering as SetObjectBaseInfo, applied to the object layer.
    /// </summary>
    public void SetObjectInfo(int id = 0, float rotationZ = 0, Sprite sprite = null)
    {
        objectCon.SetObjectStatus(id, sprite, rotationZ);
    }

    #endregion

    #region SubObjectBaseList

    /// <summary>
    /// Returns the live list, not a copy, so a caller's edits change this tile's group.
    /// </summary>
    public List<BaseObjectTileController> GetSubObjectBaseList()
    {
        return subObjectBaseList;
    }
    
    /// <summary>
    /// The old list is emptied in place before the swap. Passing back the list this tile already
    /// holds empties it, and every other reference to the old list also sees it empty.
    /// </summary>
    public void SetSubObjectBaseList(List<BaseObjectTileController> value)
    {
        ClearSubObjectBaseList();
        subObjectBaseList = value;
    }

    public void ClearSubObjectBaseList()
    {
        if (subObjectBaseList.Count > 0)
        {
            subObjectBaseList.Clear();
        }
    }

    public ConnectionType ObjectBaseConnectionType => objectBaseConnectionType;

    public int ObjectBaseOwnerGridNo => objectBaseOwnerGridNo;

    public int ObjectBaseOwnerColumnNo => objectBaseOwnerColumnNo;

    /// <summary>
    /// Empties the list in place rather than replacing it, so holders of the same list see it empty
    /// too.
    /// </summary>
    public void InitObjectBaseConnectionParams()
    {
        objectBaseConnectionType = ConnectionType.None;
        objectBaseOwnerGridNo = 0;
        objectBaseOwnerColumnNo = 0;
        subObjectBaseList.Clear();
    }
    
    public void SetObjectBaseConnectionParams(ConnectionType type, int ownerGrid, int ownerColumn)
    {
        objectBaseConnectionType = type;
        objectBaseOwnerGridNo = ownerGrid;
        objectBaseOwnerColumnNo = ownerColumn;
    }
    
    /// <summary>
    /// True only for Owner or Sub; None or any other value gives false.
    /// </summary>
    public bool IsObjectBaseConnected()
    {
        return objectBaseConnectionType == ConnectionType.Owner || objectBaseConnectionType == ConnectionType.Sub;
    }

    #endregion
    
    #region SubObjectList

    public List<BaseObjectTileController> GetSubObjectList()
    {
        return subObjectList;
    }
    
    /// <summary>
    /// Same in-place clearing rule as SetSubObjectBaseList.
    /// </summary>
    public void SetSubObjectList(List<BaseObjectTileController> value)
    {
        ClearSubObjectList();
        subObjectList = value;
    }

    public void ClearSubObjectList()
    {
        if (subObjectList.Count > 0)
        {
            subObjectList.Clear();
        }
    }

    public ConnectionType ObjectConnectionType => objectConnectionType;

    public int ObjectOwnerGridNo => objectOwnerGridNo;

    public int ObjectOwnerColumnNo => objectOwnerColumnNo;

    public void InitObjectConnectionParams()
    {
        objectConnectionType = ConnectionType.None;
        objectOwnerGridNo = 0;
        objectOwnerColumnNo = 0;
        subObjectList.Clear();
    }
    
    public void SetObjectConnectionParams(ConnectionType type, int ownerGrid, int ownerColumn)
    {
        objectConnectionType = type;
        objectOwnerGridNo = ownerGrid;
        objectOwnerColumnNo = ownerColumn;
    }
    /// <summary>
    /// Same test as IsObjectConnected's base-layer twin, applied to the object layer.
    /// </summary>
    public bool IsObjectConnected()
    {
        return objectConnectionType == ConnectionType.Owner || objectConnectionType == ConnectionType.Sub;
    }
    #endregion
    
    #region MapPos
    
    public int SplitMapId => splitMapId;
    
    public int SplitMapLocalGridNo => splitMapLocalGridNo;

    public int SplitMapLocalColumnNo => splitMapLocalColumnNo;
    
    /// <summary>
    /// Returns the tile to "not in a split map": id 0 and local coordinates -1.
    /// </summary>
    public void InitSplitMapParams()
    {
        splitMapId = 0;
        splitMapLocalGridNo = -1;
        splitMapLocalColumnNo = -1;
    }
    
    public void SetSplitMapId(int mapId)
    {
        splitMapId = mapId;
    }
    
    public void SetSplitMapInfo(int mapId, int localGridNo, int localColumnNo)
    {
        splitMapId = mapId;
        splitMapLocalGridNo = localGridNo;
        splitMapLocalColumnNo = localColumnNo;
    }

    public int CityMapId
    {
        get => cityMapId;
        set => cityMapId = value;
    }
    public void InitCityMapParams()
    {
        cityMapId = 0;
    }

    public int GridNo => gridNo;
    public int ColumnNo => columnNo;
    public int Height => height;

    public void SetCommonParams(int gridNum, int columnNum, int heightValue)
    {
        gridNo = gridNum;
        columnNo = columnNum;
        height = heightValue;
    }
    
    #endregion
    
    #region TileType

    public TileType TileType
    {
        get => tileType;
        set => tileType = value;
    }

    /// <summary>
    /// Depth-first flood fill. It marks this tile, records top and right edges, then recurses into
    /// each unchecked neighbour that is low enough. The recursion depth can grow to the number of
    /// tiles reached. For example, from grid 3, column 4 it looks at (4,4), (2,4), (3,3) and (3,5);
    /// null neighbours are skipped.
    /// </summary>
    public void CheckNextTileType(bool checkFromStartPoint)
    {
        // This marks the tile before visiting neighbours. ShouldCheckMore only accepts UNCheckd
        // tiles, so the fill never comes back here, and the recursion ends.
        UpdateTileTypeOfSelf();
        
        if (tileType == TileType.Checked)
        {
            tileMapManager.SetObjectBaseActiveCondition(this, checkFromStartPoint);
            // Reached cells in row 0 add their column to the top-edge list.
            if (GridNo == 0)
            {
                UserDataManager.Instance.AddToTopEdgeColumnList(tileMapManager.GetMapId(), ColumnNo);
            }
            // With a width of 50, column 49 adds its grid number to the right-edge list.
            if (ColumnNo == GameSettings.GRID_SIZE_W - 1)
            {
                UserDataManager.Instance.AddToRightEdgeGridList(tileMapManager.GetMapId(), GridNo);
            }
            // gridNo is the row, so +1 is the cell below and -1 the cell above.
            BaseObjectTileController down1Controller = tileMapManager.GetObjectTileController(gridNo + 1, columnNo);
            BaseObjectTileController up1Controller = tileMapManager.GetObjectTileController(gridNo - 1, columnNo);
            BaseObjectTileController left1Controller = tileMapManager.GetObjectTileController(gridNo, columnNo - 1);
            BaseObjectTileController right1Controller = tileMapManager.GetObjectTileController(gridNo, columnNo + 1);
            
            if (down1Controller != null)
            {
                bool shouldCheckMore = ShouldCheckMore(down1Controller);
                if (shouldCheckMore)
                {
                    down1Controller.CheckNextTileType(checkFromStartPoint);
                }
            }
            if (up1Controller != null)
            {
                bool shouldCheckMore = ShouldCheckMore(up1Controller);
                if (shouldCheckMore)
                {
                    up1Controller.CheckNextTileType(checkFromStartPoint);
                }
            }
            if (left1Controller != null)
            {
                bool shouldCheckMore = ShouldCheckMore(left1Controller);
                if (shouldCheckMore)
                {
                    left1Controller.CheckNextTileType(checkFromStartPoint);
                }
            }
            if (right1Controller != null)
            {
                bool shouldCheckMore = ShouldCheckMore(right1Controller);
                if (shouldCheckMore)
                {
                    right1Controller.CheckNextTileType(checkFromStartPoint);
                }
            }
        }
        else if (tileType == TileType.Breakable)//壊せるタイルに出会ったら他のマスに行けなくし
        {
            // If the rubble belongs to a multi-cell group, the rest of the group is highlighted. A
            // sub tile first finds its owner from the stored owner coordinates, which must point
            // at an existing tile. That owner gets the effect and goes on the force-skip list. An
            // owner tile already got the effect in UpdateTileTypeOfSelf.
            if (IsObjectConnected())
            {
                BaseObjectTileController objectOwner = null;
                if (objectConnectionType == ConnectionType.Owner)
                {
                    objectOwner = this;
                }
                else
                {
                    objectOwner = tileMapManager.GetObjectTileController(objectOwnerGridNo, objectOwnerColumnNo);
                    objectOwner.SetActionEnableEffect();
                    tileMapManager.SetForceSkipList(objectOwner);
                }

                // The owner's list holds the whole group. Only members not yet Breakable or
                // Checked are highlighted and queued, so tiles the fill already handled are left
                // alone.
                List<BaseObjectTileController> subList = objectOwner.GetSubObjectList();
                foreach (BaseObjectTileController subObject in subList)
                {
                    if (subObject.tileType != TileType.Breakable && subObject.tileType != TileType.Checked)
                    {
                        subObject.SetActionEnableEffect();
                        tileMapManager.SetForceSkipList(subObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The effect is hidden first and then shown again only for rubble, so a tile that stops being
    /// rubble loses its highlight and a rubble tile always ends up with it.
    /// </summary>
    private void UpdateTileTypeOfSelf()
    {
        tileType = TileType.Checked;
        HideActionEnableEffect();
        if (MasterDataManager.Instance.IsRubble(tileMapManager.GetMapId(), ObjectId, false))
        {
            tileType = TileType.Breakable;
            SetActionEnableEffect();
        }
    }

    private bool ShouldCheckMore(BaseObjectTileController target)
    {
        // A neighbour is followed only if it is unchecked and no higher than the user's allowed
        // height. For example, with an allowed height of 2, a height-3 tile stops the fill.
        return target.tileType == TileType.UNCheckd && target.Height <= UserDataManager.Instance.GetHeightToGo();
    }
    #endregion
    
    #region TileObject

    /// <summary>
    /// A positive ID goes to the base layer if master data marks it as a base object, and to the
    /// object layer otherwise. In the object case, the base layer's visibility is recomputed
    /// because an object now covers it. An ID of -1 erases only the top visible layer: the object
    /// if it is active, which reveals the base; otherwise the base. Zero and other negatives do
    /// nothing.
    /// </summary>
    public void SetObjectTileStatus(int selectedObjectId, Sprite newSprite, float rotationZValue)
    {
        if (selectedObjectId > 0)
        {
            if (!MasterDataManager.Instance.IsObjectBase(tileMapManager.GetMapId(), selectedObjectId))
            {
                objectCon.SetObjectStatus(selectedObjectId, newSprite, rotationZValue);
                objectBaseCon.gameObject.SetActive(CheckObjectBaseActiveCondition());
            }
            else
            {
                objectBaseCon.SetObjectBaseStatus(selectedObjectId, newSprite, rotationZValue);
                SetObjectBaseActive();
            }
        }
        else if (selectedObjectId == -1)
        {
            if (objectCon.IsActive())
            {
                objectCon.EraseObject();
                objectBaseCon.Activate();
            }
            else
            {
                objectBaseCon.EraseObjectBase();
            }
        }
    }

    /// <summary>
    /// Vending machine bases follow their own rule. In edit mode they are always shown. In play
    /// they are shown, with the blink effect, only on the cell saved as the machine's current map,
    /// grid and column, and only once alreadyAppear is set. Every other base uses
    /// CheckObjectBaseActiveCondition.
    /// </summary>
    public void SetObjectBaseActive()
    {
        if (MasterDataManager.Instance.IsVendingMachine(tileMapManager.GetMapId(), ObjectBaseId))
        {
            // The text is column first, then grid; for example "7, 3" for column 7, grid 3.
            SetPositionText(ColumnNo + ", " + GridNo);
            
            if (tileMapManager.isEditMode)
            {
                objectBaseCon.Activate();
            }
            else
            {
                UserVendingMachineData userVendingMachineData = UserDataManager.Instance.GetUserVendingMachineData();
                int currentMap = userVendingMachineData.currentMap;
                int currentGridNo = userVendingMachineData.currentGridNo;
                int currentColumnNo = userVendingMachineData.currentColumnNo;
                bool alreadyAppear = userVendingMachineData.alreadyAppear;
                if (alreadyAppear && tileMapManager.GetMapId() == currentMap && GridNo == currentGridNo && ColumnNo == currentColumnNo)
                {
                    ControlBlinkEffect();
                    objectBaseCon.Activate();
                }
                else
                {
                    objectBaseCon.Inactivate();
                }
            }
        }
        else
        {
            if (CheckObjectBaseActiveCondition())
            {
                objectBaseCon.Activate();
            }
            else
            {
                objectBaseCon.Inactivate();
            }
        }

        
    }

    /// <summary>
    /// Outside edit mode, rebirth, treasure and pandora-part bases need two things: no visible
    /// object above them, and a tile already reached by the flood fill (Checked). Every other case
    /// needs either no visible object or the master-data always-appear flag.
    /// </summary>
    public bool CheckObjectBaseActiveCondition()
    {
        if (MasterDataManager.Instance.IsRebirthObject(tileMapManager.GetMapId(), ObjectBaseId) 
            || MasterDataManager.Instance.IsTreasure(tileMapManager.GetMapId(), ObjectBaseId)
            || MasterDataManager.Instance.IsPandoraParts(tileMapManager.GetMapId(), ObjectBaseId))
        {
            if (!tileMapManager.isEditMode)
            {
                return (ObjectImageSprite == null || ObjectController.gameObject.activeInHierarchy == false) && tileType == TileType.Checked;
            }
        }
        return ObjectImageSprite == null || ObjectController.gameObject.activeInHierarchy == false || MasterDataManager.Instance.ShouldAlwaysAppear(tileMapManager.GetMapId(), objectBaseCon.ObjectId);
    }

    /// <summary>
    /// An object counts only if it has a sprite and is active in the hierarchy.
    /// </summary>
    public bool IsObject()
    {
        return ObjectImageSprite != null && ObjectController.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Excludes tiles where IsObject is true, so IsObject and IsObjectBase are never both true.
    /// </summary>
    public bool IsObjectBase()
    {
        return IsObject() == false && ObjectBaseImageSprite != null && ObjectBaseController.gameObject.activeInHierarchy;
    }

    #endregion

    #region ActiveObject

    /// <summary>
    /// Activates this base and then each sub tile's base. Treasure and product bases also show the
    /// sub ID from master data.
    /// </summary>
    public void ActivateSelfAndSub()
    {
        ObjectBaseController.Activate();
        if (MasterDataManager.Instance.IsTreasure(tileMapManager.GetMapId(), ObjectBaseId) || MasterDataManager.Instance.IsProduct(tileMapManager.GetMapId(), ObjectBaseId))
        {
            // Treasureの場合は追加処理:スポーン番号付与
             int spawnNo = MasterDataManager.Instance.GetMapObjectSubId(tileMapManager.GetMapId(), ObjectBaseId);
             SetSubIdText(spawnNo);
        }
        
        foreach (BaseObjectTileController subObject in subObjectBaseList)
        {
            subObject.ObjectBaseController.Activate();
        }
    }

    /// <summary>
    /// Mirror of ActivateSelfAndSub; it also hides the sub-ID text that activation may have shown.
    /// </summary>
    public void InactivateSelfAndSub()
    {
        ObjectBaseController.Inactivate();
        HideSubIdText();
        foreach (BaseObjectTileController subObject in     subObjectBaseList)
        {
            subObject.ObjectBaseController.Inactivate();
        }
    }

    #endregion

    public virtual void OnBeginTap()
    {
        startLongTap = false;
    }

    /// <summary>
    /// A tap that began a long press does not count as a click.
    /// </summary>
    public virtual void OnClick()
    {
        if (!startLongTap)
        {
            tileMapManager.OnClickObjectTile(this);
        }
    }
    
    //通常タイルにひとつだけアクションすること
    public virtual void DoSingleAction(bool withBomb = false, bool lastBombTarget = false)
    {
    }

    //壊せるタイルのやってもらうアクション
    public virtual void DoConnectedAction()
    {
    }
    
    //最後のアクションやってもらうこと
    public virtual void EndAction()
    {
    }
    
    /// <summary>
    /// No effect in this class. The flood fill calls it to highlight Breakable tiles and their
    /// groups.
    /// </summary>
    public virtual void SetActionEnableEffect()
    {
    }
    
    /// <summary>
    /// Called by UpdateTileTypeOfSelf on every tile the fill reaches.
    /// </summary>
    public virtual void HideActionEnableEffect()
    {
    }

    public virtual void InvokeAppearDecoration()
    {
    }


    public virtual void ShowRebirthObjectEnableIcon(Sprite itemImage)
    {
    }
    public virtual void HideRebirthObjectEnableIcon()
    {
    }
    
    public virtual void ShowBombTargetIcon(Sprite bombImage)
    {
    }

    public virtual void HideBombTargetIcon()
    {
    }

    /// <summary>
    /// Without an override, the tile never reports a visible bomb target icon.
    /// </summary>
    public virtual bool GetBombTargetIconVisibility()
    {
        return false;
    }

    /// <summary>
    /// Called only for the vending machine tile that is currently shown in play.
    /// </summary>
    public virtual void ControlBlinkEffect()
    {
    }

    public virtual void SetBlinkEffectVisibility(bool visibility)
    {
    }

    public virtual void SetObjectConnectedColor()
    {
    }

    public virtual void SetObjectBaseConnectedColor()
    {
    }

    public virtual void SetGroundImageVisibility(bool visible)
    {
    }

    public virtual void SetNoEntryColor()
    {
    }

    public virtual void SetStartPointColor()
    {
    }

    public virtual void SetHeightColor()
    {
    }

    public virtual void ShowStatusImage()
    {
    }

    public virtual void HideStatusImage()
    {
    }

    /// <summary>
    /// ActivateSelfAndSub passes the master-data sub ID here.
    /// </summary>
    public virtual void SetSubIdText(int subId)
    {
    }

    /// <summary>
    /// Receives the "column, grid" string built in SetObjectBaseActive.
    /// </summary>
    public virtual void SetPositionText(string positionString)
    {
    }

    /// <summary>
    /// Called from InactivateSelfAndSub.
    /// </summary>
    public virtual void HideSubIdText()
    {
    }
}
