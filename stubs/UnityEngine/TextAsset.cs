// Stand-in for the Unity engine's TextAsset: a text file under Resources.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }
}
