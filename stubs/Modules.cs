// Stand-in for the Unity engine's UI, scene and TextMeshPro modules.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Scene 0 is built anew at the end of the frame.
        public static void LoadScene(int index) => Engine.load = true;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
