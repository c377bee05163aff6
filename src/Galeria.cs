/*
 * A gallery viewer that shows one sprite of imagenes at a time on the visor Image. It steps
 * forward or back within the first cardLimit sprites and wraps at both ends. cardLimit comes from
 * UIManager at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Galeria : MonoBehaviour
{
    public Sprite[] imagenes;
    public int NumImagenActual;
    [SerializeField] private int cardLimit;
    public GameObject visor;
    [SerializeField] private GameObject nextLevelButton;

    private void Start() {
        cardLimit=UIManager.instance.cardLimit;
        // CargarImagen steps forward before it shows, so stepping back first shows the starting image.
        NumImagenActual--;
        CargarImagen();
        // The next-level button shows only while fewer than 30 cards are unlocked.
        nextLevelButton.SetActive(cardLimit<30);
    }

    public void CargarImagen()
    {
        NumImagenActual++;
        // Wraps forward. For example, with cardLimit 10, index 9 steps to 10 and resets to 0.
        if(NumImagenActual == cardLimit){
            NumImagenActual = 0;
        }
        visor.GetComponent<Image>().sprite = imagenes[NumImagenActual];
    }

    public void CargarImagenAtras()
    {
        NumImagenActual--;
        if(NumImagenActual < 0){
            // Wraps backward, so from index 0 the last unlocked image (cardLimit-1) is shown.
            NumImagenActual = cardLimit-1;
        }
        visor.GetComponent<Image>().sprite = imagenes[NumImagenActual];
    }
    public void LoadScene(string sceneName){
        SceneManager.LoadScene(sceneName);
    }

}
