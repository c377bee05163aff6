// Stand-in for Unity's UnityEngine.UI, UnityEngine.SceneManagement, UnityEngine.EventSystems and TMPro: only the members the game calls.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity also offers Additive; this stub has only Single.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;
        internal static string active;
        public static Scene GetActiveScene() => new Scene { name = active };
        // Loaded in the next frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
