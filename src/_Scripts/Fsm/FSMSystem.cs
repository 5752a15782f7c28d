/*
 * Runs a scene controller's states. States are registered with AddState, Build makes them findable
 * by name, Play enters the first registered state, and SendEvent switches by name. Update forwards
 * each frame to the current state's OnUpdate. Build must run before SendEvent can find anything,
 * and Play needs at least one registered state.
 */
using System.Collections.Generic;

namespace UniFramework.Fsm
{
    /// <summary>
    /// シーンコントローラーが持つ有限ステートマシン
    /// </summary>
    public class FSMSystem
    {
        private readonly BaseSceneController owner;
        /// <summary>
        /// Keeps the registration order, which is how Play picks the first state.
        /// </summary>
        private readonly List<FSMState> stateList = new List<FSMState>();
        /// <summary>
        /// Filled only by Build.
        /// </summary>
        private readonly Dictionary<string, FSMState> stateDic = new Dictionary<string, FSMState>();
        private FSMState currentState;

        /// <summary>
        /// 現在のステート
        /// </summary>
        public FSMState CurrentState => currentState;

        public FSMSystem(BaseSceneController owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// ステートを名前を付けて登録する（最初に登録したステートが開始ステート）
        /// </summary>
        public void AddState(FSMState state, string name)
        {
            state.Setup(owner, name);
            stateList.Add(state);
        }

        /// <summary>
        /// 登録したステートから名前で引く表を作る
        /// </summary>
        public void Build()
        {
            // Rebuilt from scratch, so states added after an earlier Build become findable only
            // when Build runs again. Dictionary.Add throws on a duplicate state name.
            stateDic.Clear();

            foreach (var state in stateList)
            {
                stateDic.Add(state.StateName, state);
            }
        }

        /// <summary>
        /// 開始ステートに入る
        /// </summary>
        public void Play()
        {
            // Starts without parameters. With no registered state, indexing the empty list throws.
            ChangeState(stateList[0], null);
        }

        /// <summary>
        /// 現在のステートを出て、指定した名前のステートにパラメータ付きで入る
        /// </summary>
        public void SendEvent(string name, object[] param = null)
        {
            // An unregistered name throws KeyNotFoundException.
            var nextState = stateDic[name];

            // すでにそのステートにいる場合は何もしない
            if (nextState == currentState)
            {
                return;
            }

            ChangeState(nextState, param);
        }

        /// <summary>
        /// 現在のステートを更新する
        /// </summary>
        public void Update()
        {
            if (currentState != null)
            {
                currentState.OnUpdate();
            }
        }

        private void ChangeState(FSMState nextState, object[] param)
        {
            // On the first change there is no state to exit.
            if (currentState != null)
            {
                currentState.OnExit();
            }

            currentState = nextState;
            // currentState is set before OnEnter, so a SendEvent issued inside OnEnter compares
            // against the new state.
            currentState.OnEnter(param);
        }
    }
}
