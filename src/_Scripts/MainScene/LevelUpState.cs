/*
 * Plays the level-up jingle and hands the level-up presentation to the scene controller after
 * requesting the interstitial ad. On exit it removes LevelUp from the queued states.
 */
using UniFramework.Generic;

/// <summary>
/// レベルアップのステート
/// </summary>
public class LevelUpState : BaseState
{
    public override void OnEnter(object[] param)
    {
        // レベルアップ後（OnEndLevelUpState）に表示するインタースティシャル広告を読み込んでおく
        SingletonMonoBehaviour<AdManager>.Instance.RequestInterstitialAd(SceneController.OnEndInterstitialAd);

        // レベルアップ演出の後にレベルアップポップアップが表示され、閉じるとOnEndLevelUpStateが呼ばれる
        SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(SEIndex.LevelUp);
        SceneController.OnEnterLevelUpState();
    }

    public override void OnExit()
    {
        // Without this, GamePlayState would find LevelUp still queued and play it again.
        Owner.RemoveState(GameState.LevelUp);
    }
}
