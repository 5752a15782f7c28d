/// <summary>
/// 都市・遺跡・お宝・自販機のメニュー表示中のステート
/// </summary>
public class ObjectBaseMenuState : BaseState
{
    /// <summary>
    /// The param array is not read, so it may be empty or null.
    /// </summary>
    public override void OnEnter(object[] param)
    {
        // メニュー表示中はスクロール・ズームとアクション可能演出を止める
        SceneController.DisableScrollAndZoom();
        // OnExit switches this effect back on by passing true to the same call.
        SceneController.ControlActionEnableEffect(false);
    }

    public override void OnExit()
    {
        // スクロール・ズームはゲームプレイに戻る時に有効になる
        SceneController.ControlActionEnableEffect(true);
    }
}
