/*
 * Runs the home screen: the state starts the icon tween on entry and stops it on exit. While the
 * state is active, any queued states on the owner are played.
 */
using UniFramework.Fsm;

/// <summary>
/// ホーム画面のステート
/// </summary>
public class HomeState : FSMState
{
    private HomeSceneController SceneController => Owner as HomeSceneController;

    public override void OnEnter(object[] param)
    {
        SceneController.StartIconTween();

        // 待機中のステートが無ければ、溜まっている通知を表示する
        if (Owner.stateDic.Count == 0)
        {
            // Notifications are shown only when nothing is queued, so queued states go first.
            Owner.CheckNotification();
        }
    }

    public override void OnUpdate()
    {
        // 待機中のステートがあれば再生する
        if (Owner.stateDic.Count > 0)
        {
            Owner.PlayState();
        }
    }

    public override void OnExit()
    {
        SceneController.StopIconTween();
    }
}
