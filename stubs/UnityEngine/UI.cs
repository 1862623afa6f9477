// Stand-in of the Unity engine, not Unity's code: the two UI components the loading screen sets.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Text : Component
    {
        public string text;
    }
}
