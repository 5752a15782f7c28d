/*
 * Plays one game event as an FSM state. On entry it reads the event ID from the parameters (0 if
 * the key is missing), tells the owning scene, then starts the event. On exit it tells the scene
 * and removes the Event state.
 */
using UniFramework.Fsm;
using UniFramework.Generic;

/// <summary>
/// イベント中のステート（メインシーン・ホームシーン共通）
/// </summary>
public class EventState : FSMState
{
    private int eventId;

    public override void OnEnter(object[] param)
    {
        // param = { "eventId", イベントID }
        eventId = GetParam<int>(param, GameSettings.EVENT_PARAM_KEY_EVENT_ID);

        Owner.OnEnterEventState(eventId);

        // イベントが終わるとシーンのEndEventが呼ばれ、ステートを出る
        SingletonMonoBehaviour<GameEventManager>.Instance.StartGameEvent(eventId);
    }

    public override void OnExit()
    {
        Owner.OnExitEventState(eventId);
        Owner.RemoveState(GameState.Event);
    }
}
