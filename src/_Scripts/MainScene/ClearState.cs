/*
 * Handles a map clear: it takes the cleared map's name and the newly opened map id out of the
 * state parameters, plays the area-clear jingle and starts the UI clear effect, and on exit it
 * removes the Clear state from its owner.
 */
using UniFramework.Generic;

/// <summary>
/// マップクリアのステート
/// </summary>
public class ClearState : BaseState
{
    public override void OnEnter(object[] param)
    {
        // param = { "mapName", クリアしたマップ名, "newMapId", 開放されたマップID }
        var mapName = GetParam<string>(param, GameSettings.CLEAR_STATE_PARAM_MAP_NAME);
        var newMapId = GetParam<int>(param, GameSettings.CLEAR_STATE_PARAM_NEW_MAP_ID);

        // クリア演出の後にマップオープンポップアップが表示され、閉じるとOnEndClearStateが呼ばれる
        SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(SEIndex.AreaClear);
        SceneController.uiController.ShowMapClearEffect(mapName, newMapId);
    }

    public override void OnExit()
    {
        Owner.RemoveState(GameState.Clear);
    }
}
