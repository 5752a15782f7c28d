// Stand-in for UnityEngine.Animator (Unity engine): keeps the parameters it was set; no clip is played
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> boolParameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            boolParameters[name] = value;
        }

        // 設定されていない引数は false
        public bool GetBool(string name)
        {
            bool value;
            return boolParameters.TryGetValue(name, out value) && value;
        }
    }
}
