// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (!(mb is null))
                {
                    Engine.OnEnabledChanged(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && !(owner is null) && owner.activeInHierarchy; }
        }
    }
}
