namespace UniFramework.Fsm
{
    /// <summary>
    /// FSMのステート
    /// 入る・更新・出る時の処理は各ステートで上書きする
    /// </summary>
    public abstract class FSMState
    {
        private BaseSceneController owner;
        private string stateName;

        /// <summary>
        /// ステートを持つシーンコントローラー
        /// </summary>
        public BaseSceneController Owner => owner;

        /// <summary>
        /// ステート名
        /// </summary>
        public string StateName => stateName;

        /// <summary>
        /// FSMに登録された時の初期化
        /// </summary>
        internal void Setup(BaseSceneController ownerController, string name)
        {
            owner = ownerController;
            stateName = name;
        }

        /// <summary>
        /// ステートに入った時
        /// </summary>
        /// <param name="param">遷移時のパラメータ（キーと値の並び、無い場合はnull）</param>
        public virtual void OnEnter(object[] param)
        {
        }

        /// <summary>
        /// ステート中の毎フレーム更新
        /// </summary>
        public virtual void OnUpdate()
        {
        }

        /// <summary>
        /// ステートを出る時
        /// </summary>
        public virtual void OnExit()
        {
        }

        /// <summary>
        /// パラメータ（{ キー, 値, キー, 値, ... }）からキーの値を取得する
        /// </summary>
        protected static T GetParam<T>(object[] param, string key)
        {
            if (param != null)
            {
                for (var i = 0; i < param.Length - 1; i += 2)
                {
                    if ((param[i] as string) == key)
                    {
                        return (T)param[i + 1];
                    }
                }
            }

            return default(T);
        }
    }
}
