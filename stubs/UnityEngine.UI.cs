// Stand-in for Unity's UI (UnityEngine.UI): a text and a colour; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class Image : Component
    {
        public Color color;
    }
}
