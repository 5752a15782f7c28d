/*
 * The normal play state. Entering it shows pending notifications when no queued states are
 * waiting. Each frame it plays queued states such as events, clears and level-ups. A tile tap
 * cleans rubble or opens the action for the kind of the tapped object base. Cleaning counts the
 * tiles that actually lost their object, records them and saves, then checks the map clear
 * percentage.
 */
using System.Collections.Generic;
using System.Linq;
using UniFramework.Generic;

/// <summary>
/// ゲームプレイ中のステート
/// </summary>
public class GamePlayState : BaseState
{
    public override void OnEnter(object[] param)
    {
        // 待機中のステートが無ければ、溜まっている通知を表示する
        if (Owner.stateDic.Count == 0)
        {
            // stateDic here is the scene controller's queue of waiting states, not the FSM's name
            // table.
            Owner.CheckNotification();
        }
    }

    public override void OnUpdate()
    {
        // 待機中のステート（イベント、クリア、レベルアップ）があれば再生する
        if (Owner.stateDic.Count > 0)
        {
            // Called every frame for as long as anything is queued.
            Owner.PlayState();
        }
    }

    public override void OnClickObjectTile(BaseObjectTileController objectTile)
    {
        var mapId = SceneController.GetMapId();

        // An object takes priority: a tile that holds one is only checked for rubble, and its
        // object base is not reached.
        if (objectTile.IsObject())
        {
            var owner = GetObjectOwner(objectTile);
            // Object kinds other than rubble do nothing on tap.
            if (SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectKind(mapId, owner.ObjectId) == MapObjectKind.Rubble)
            {
                CleanRubble(owner);
            }
        }
        else if (objectTile.IsObjectBase())
        {
            var owner = GetObjectBaseOwner(objectTile);
            // Object base kinds without a case here do nothing.
            switch (SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectKind(mapId, owner.ObjectBaseId))
            {
                case MapObjectKind.City:
                    SceneController.ShowCityMenuPopup(owner);
                    break;
                case MapObjectKind.Ruin:
                    SceneController.ShowRuinMenuPopup(owner);
                    break;
                case MapObjectKind.Product:
                    SceneController.GetProductItem(owner);
                    break;
                case MapObjectKind.Treasure:
                    SceneController.OnEnterTreasureControl(owner);
                    break;
                case MapObjectKind.VendingMachine:
                    SceneController.OnEnterVendingMachineMenuControl(owner);
                    break;
                case MapObjectKind.PandoraParts:
                    SceneController.OnTapPandoraParts(owner);
                    break;
            }
        }
    }

    /// <summary>
    /// 瓦礫を掃除し、壊した瓦礫の数を記録してマップクリアを判定する
    /// </summary>
    private void CleanRubble(BaseObjectTileController owner)
    {
        // 掃除で連結情報が初期化されるため、対象タイルを先に控えておく
        var tileList = new List<BaseObjectTileController>(owner.GetSubObjectList());
        // The owner is added to its sub tiles, so the whole object is checked.
        tileList.Add(owner);
        // Only tiles that hold an object before the action can count as broken.
        var objectTileList = tileList.Where(o => o.IsObject()).ToList();

        SceneController.DoActionOfConnectedTiles(owner);

        // Counts tiles that lost their object, for example 3 of 4 tiles cleared gives 3.
        var breakCount = objectTileList.Count(o => !o.IsObject());
        // When nothing broke, there is no save and no clear check.
        if (breakCount > 0)
        {
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateBreakRubbleCount(SceneController.GetMapId(), breakCount);
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

            SceneController.CheckMapClearPercentage();
        }
    }
}
