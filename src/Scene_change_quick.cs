using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_change_quick : MonoBehaviour
{
    /// <summary>
    /// Loads the named scene at once, with no transition delay.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
