// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the scripts' base class, with coroutines and Invoke
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // 寿命の状態 (Engine が進める)
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;
        internal LifeCycle.Methods methods;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        // 名前のメソッドを time 秒後に呼ぶ
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvoke(this, null);
        }
    }
}
