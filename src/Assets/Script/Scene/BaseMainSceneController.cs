/*
 * Base for main scene controllers: Start sizes grid cells from the scroll size scaled by the tile
 * map's x scale, then initializes pinch scaling. Subclasses supply the map id, tile click handling
 * and saved map loading.
 */
using UnityEngine;
using UnityEngine.UI;
using TileExtensions;
using UniFramework.Generic;
using Tilemaps;

/// <summary>
/// メインシーンで使用する共通メソッドを定義する
/// 拡張棟用にも使用する
/// </summary>
public abstract class BaseMainSceneController : BaseSceneController
{
    [SerializeField] protected int mapId = 1;

    public bool mapEdit = false; // デバッグ用
    public GridLayoutGroup gridLayoutGroup;
    public TileMapManager tileMapManager;
    public PinchScalingManager pinchScalingManager;

    protected int waitEventGrid = 0;
    protected int waitEventColumn = 0;

    protected override void Awake()
    {
        // When mapEdit is true, the base Awake is skipped entirely.
        if(!mapEdit)
        {
            base.Awake();
        }
    }

    protected override void Start()
    {
        base.Start();
        gridLayoutGroup.cellSize = GameCommon.GetScrollSize(mapEdit);
        // Only the x scale is used for both axes, e.g. 100x100 with scale 0.5 gives 50x50.
        gridLayoutGroup.cellSize *= tileMapManager.transform.localScale.x;
        pinchScalingManager.Init();
    }

    public void WaitForEventEnd(int waitEventGridNo, int waitEventColumnNo, int eventId)
    {
        // Recorded before the event is started.
        this.waitEventGrid = waitEventGridNo;
        this.waitEventColumn = waitEventColumnNo;
        GameEventManager.Instance.CheckAndStartEvent(eventId);
    }

    public abstract int GetMapId();
    public abstract void OnClickObjectTile(BaseObjectTileController objectTile);
    public virtual void SetSavedMapData(MapData savedMapData) { }
}
