// Stand-in for the Unity engine's UnityEngine.SceneManagement and UnityEngine.UI, as the game's
// scripts call them; scenes are built by the host through Engine.SceneBuilder.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public RectTransform rectTransform = new RectTransform();
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
        public float maxValue = 1f;
    }
}
