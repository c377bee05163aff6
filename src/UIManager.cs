using UnityEngine;

/// <summary>
/// The game's screens; UIManager holds one for each value, in this order.
/// </summary>
public enum UIStates { QuickPlay, Level1, Level2, Level3, Player1Win, Player2Win, Draw, Lose, Pause }

/// <summary>
/// Persistent singleton that shows one state screen at a time, plays the closing transition and
/// remembers the next scene and the gallery's image count.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;
    [Tooltip("One screen per UIStates value, in the same order"), SerializeField] private GameObject[] screens;
    [Tooltip("Animator of the closing transition"), SerializeField] private Animator transition;
    [Tooltip("Images the gallery cycles through; a won level sets it to its pairs")]
    public int cardLimit = 30;
    // Set by the single-player board; null on the multiplayer one.
    public SceneControl sceneControl;
    private string nextSceneName;

    private void Awake()
    {
        // A copy coming from a newly loaded scene removes itself, so only the first instance
        // stays.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void WinSinglePlayer(UIStates state)
    {
        switch (state)
        {
            case UIStates.Level1:
                cardLimit = 10;
                break;
            case UIStates.Level2:
                cardLimit = 20;
                break;
            case UIStates.Level3:
                cardLimit = 30;
                break;
        }
        Show((int)state);
    }

    public void WinMultiplayer(UIStates state)
    {
        Show((int)state);
    }

    public void LoseAnyMode()
    {
        Show((int)UIStates.Lose);
    }

    /// <summary>
    /// SceneControl.Pausa does not call this, so a single-player board is paused from here.
    /// </summary>
    public void PauseGame()
    {
        if (sceneControl)
            sceneControl.Pausa();
        Show((int)UIStates.Pause);
    }

    public void ContinueGame()
    {
        if (sceneControl)
            sceneControl.Reanudar();
        screens[(int)UIStates.Pause].SetActive(false);
    }

    public void PrepareBeforeStart()
    {
        Show(-1);
    }

    public void CloseScreen()
    {
        transition.SetTrigger("Close");
        Show(-1);
    }

    public void SetNextSceneName(string sceneName)
    {
        nextSceneName = sceneName;
    }

    public string GetNextSceneName()
    {
        return nextSceneName;
    }

    // Shows only the screen at that index; -1 hides them all.
    private void Show(int screen)
    {
        for (int i = 0; i < screens.Length; i++)
            screens[i].SetActive(i == screen);
    }
}
