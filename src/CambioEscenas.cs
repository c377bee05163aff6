/*
 * Loads scenes after a delay: UIManager closes its screen first, then a coroutine waits 2.3
 * seconds of scaled time before loading, so the closing transition can play.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CambioEscenas : MonoBehaviour
{   
    // Public method to load a new scene
    public void LoadScene(string sceneName)
    {
        StartCoroutine(DelayedSceneChange(sceneName));
    }
    private IEnumerator DelayedSceneChange(string sceneName)
    {
        UIManager.instance.CloseScreen();
        yield return new WaitForSeconds(2.3f);
        SceneManager.LoadScene(sceneName);
    }

    public void ChangeScene(){
        // Loads whatever name SetNextSceneName last stored on UIManager.
        LoadScene(UIManager.instance.GetNextSceneName());
    }
    public void SetNextSceneName(string sceneName){
        UIManager.instance.SetNextSceneName(sceneName);
    }
}
