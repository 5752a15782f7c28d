// Stand-in for UnityEngine.Sprite (Unity engine): a blank placeholder image, known only by its name
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }
}
