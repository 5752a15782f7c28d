// Stand-in for UnityEngine.AudioClip (Unity engine): a silent placeholder clip, known only by its name
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }
}
