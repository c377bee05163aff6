using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Starts the sweep transition animation.
/// </summary>
public class Button_barrido_escena : MonoBehaviour
{
    public Animator objectAnimator; // Referencia al Animator del objeto

    public void StartAnimation()
    {
        // Verifica si el Animator está asignado
        if (objectAnimator != null)
        {
            // Activa el trigger de entrada del Animator
            objectAnimator.SetTrigger("Start");
        }
    }
}
