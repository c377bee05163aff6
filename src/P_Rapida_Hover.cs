using UnityEngine;

/// <summary>
/// The quick-play button; shows or hides its menu for SceneChangeHandler, which reapplies the
/// state after every scene load.
/// </summary>
public class P_Rapida_Hover : MonoBehaviour
{
    private static P_Rapida_Hover current;
    [Tooltip("The quick-play menu"), SerializeField] private GameObject menu;

    private void Awake()
    {
        current = this;
    }

    public static void SetMenuActive(bool active)
    {
        // A scene without the button has nothing to set.
        if (current)
            current.menu.SetActive(active);
    }
}
