// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): a scroll view that can be turned off; nothing scrolls
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }
}
