// Plain stand-in for the Unity engine's uGUI (renders nothing): the UI components src reads and writes, holding their values.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    // no content to lay out: the normalized positions are held as set (0 = left/bottom, 1 = right/top)
    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
