/*
 * Handles the bomb mode step of choosing where to use the bomb. A tap marks every valid rubble
 * owner inside the bomb's rectangle around the tapped tile and shows bomb icons on them. It counts
 * single and connected tiles on the scene controller, which UseBombState later adds together. The
 * state moves on to the tap-to-explode step only when at least one target was found.
 */
using System.Collections.Generic;
using UniFramework.Generic;

/// <summary>
/// 爆弾モード：爆弾を使用する場所の選択ステート
/// </summary>
public class BombAreaState : BaseState
{
    public override void OnClickObjectTile(BaseObjectTileController objectTile)
    {
        var bombId = SceneController.bombId;
        // As used below, area[0] is the width in columns and area[1] the height in grids.
        var area = SingletonMonoBehaviour<MasterDataManager>.Instance.GetBombArea(bombId);
        var bombSprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(bombId);

        // タップしたタイルを中心に、爆弾の範囲（横 x 縦）内の瓦礫をターゲットにする
        var startGridNo = objectTile.GridNo - (area[1] - 1) / 2;
        // Centres the rectangle on the tapped tile: a width of 3 at column 5 starts at 5 - 1 = 4
        // and covers 4 to 6. An even width of 2 gives (2 - 1) / 2 = 0, so it covers columns 5 and
        // 6.
        var startColumnNo = objectTile.ColumnNo - (area[0] - 1) / 2;

        for (var gridNo = startGridNo; gridNo < startGridNo + area[1]; gridNo++)
        {
            for (var columnNo = startColumnNo; columnNo < startColumnNo + area[0]; columnNo++)
            {
                var tile = SceneController.tileMapManager.GetObjectTileController(gridNo, columnNo);
                // Cells outside the map (null) or not valid bomb targets are skipped.
                if (tile == null || !SceneController.CheckBombTarget(tile))
                {
                    continue;
                }

                var target = GetObjectOwner(tile);
                // Several cells of one multi-tile object lead to the same owner, which is
                // registered and counted only once.
                if (SceneController.bombTargetList.Contains(target))
                {
                    continue;
                }

                SceneController.SetBombTargetList(target);

                // A connected object adds one to the connected count for each of its tiles, owner
                // included. A lone object adds one to the single count.
                if (target.IsObjectConnected())
                {
                    // 連結オブジェクトは連結先ごと爆破するので、連結するタイル数を数える
                    var tileList = new List<BaseObjectTileController>(target.GetSubObjectList());
                    tileList.Add(target);

                    foreach (var connectedTile in tileList)
                    {
                        connectedTile.ShowBombTargetIcon(bombSprite);
                        SceneController.SetConnectedBombTargetCount();
                    }
                }
                else
                {
                    target.ShowBombTargetIcon(bombSprite);
                    SceneController.SetSingleBombTargetCount();
                }
            }
        }

        // ターゲットが決まったら、爆弾マークのタップ待ちへ
        if (SceneController.bombTargetList.Count > 0)
        {
            // With no targets the state does not change, so the player can tap another spot.
            SceneController.ChangeStateToUseBomb();
        }
    }
}
