/*
 * Keeps a single instance across scene loads and reapplies its stored menu-active flag to
 * P_Rapida_Hover after every load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChangeHandler : MonoBehaviour
{
    private static SceneChangeHandler instance;
    private bool isMenuActive = true;

    private void Awake()
    {
        // A second copy that arrives with a reloaded scene destroys itself and leaves the first
        // one in place.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Asegúrate de que P_Rapida_Hover mantiene su estado entre cambios de escena.
        P_Rapida_Hover.SetMenuActive(isMenuActive);
    }

    /// <summary>
    /// Stores the flag so OnSceneLoaded can reapply it after later loads.
    /// </summary>
    public void SetMenuActive(bool active)
    {
        isMenuActive = active;
        P_Rapida_Hover.SetMenuActive(isMenuActive);
    }
}
