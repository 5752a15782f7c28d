/*
 * Handles the bomb mode step after targets are marked. A tap on a tile showing a bomb icon hides
 * all icons and blows up every target. It then uses one bomb, records the broken rubble count
 * gathered by BombAreaState and saves. Finally it leaves bomb mode and checks the map clear
 * percentage.
 */
using System.Collections.Generic;
using UniFramework.Generic;

/// <summary>
/// 爆弾モード：爆弾マークのタップで爆破するステート
/// </summary>
public class UseBombState : BaseState
{
    public override void OnEnter(object[] param)
    {
        // 「爆弾マークをタップすると爆発します。」
        SceneController.uiController.SetBombModeTapAndBreakMessage();
    }

    public override void OnClickObjectTile(BaseObjectTileController objectTile)
    {
        // Taps on tiles without a bomb icon are ignored, so the player can only trigger the
        // explosion on a marked tile.
        if (!objectTile.GetBombTargetIconVisibility())
        {
            return;
        }

        // Works on a copy of the scene's target list.
        var targetList = new List<BaseObjectTileController>(SceneController.bombTargetList);
        // The count comes from BombAreaState's counters: 2 single targets plus one 4-tile
        // connected object gives 6.
        var breakCount = SceneController.singleBombTargetCount + SceneController.connectedBombTargetCount;

        // 爆破すると連結情報が初期化されるため、先に爆弾マークを消す
        foreach (var target in targetList)
        {
            target.HideBombTargetIcon();

            foreach (var subTile in target.GetSubObjectList())
            {
                subTile.HideBombTargetIcon();
            }
        }

        // 爆破（最後のターゲットでマップデータを保存する）
        for (var i = 0; i < targetList.Count; i++)
        {
            // Only the last target passes true, so the map data is saved once after all
            // explosions.
            SceneController.DoActionOfConnectedTilesByBomb(targetList[i], i == targetList.Count - 1);
        }

        // 爆弾を消費し、壊した瓦礫の数を記録する
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(SceneController.bombId, -1);
        // Recorded even when the count is 0.
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateBreakRubbleCount(SceneController.GetMapId(), breakCount);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        // 爆弾モードを終えてゲームプレイへ戻る
        SceneController.CancelBombMode();

        // Runs after bomb mode is cancelled, once the counts are saved.
        SceneController.CheckMapClearPercentage();
    }
}
